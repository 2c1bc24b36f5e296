/*
 * Checks three parts of the menu through Play: the rate-us popup loaded as an additive scene, the
 * mode selector that slides one mode button into the centre, and the layout chosen for a squarer
 * screen. Each test starts from Play.Fresh, so PlayerPrefs is empty and nothing is rated when it
 * begins.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Runs before each test, since xUnit builds a new instance of the class for every test method.
    /// </summary>
    public MenuTests() => Play.Fresh();

    [Fact]
    public void RateUsPopup_OpensAnimates_AcceptOpensTheStorePage_EitherChoiceRemembersAndUnloads()
    {
        var screen = Play.Type("SceneManager LoadScene RateUs Additive", "wait 1.5");
        Assert.Contains("RateUsPopup animator trigger Open", screen);
        Assert.True(Play.Find("RateUsButton").activeSelf);
        Assert.Contains("show Shuriken1", screen);

        screen = Play.Type("RateUsPopup RateAccept", "wait 0.6");
        Assert.Contains("open URL market://details?id=", screen);
        Assert.Contains("scene RateUs unloaded", screen);
        Assert.True(SaveManager.HasRated());

        // Clearing PlayerPrefs drops the rated flag that the accept path saved, so the popup can
        // be loaded a second time to check the cancel path.
        PlayerPrefs.DeleteAll();
        screen = Play.Type("SceneManager LoadScene RateUs Additive", "RateUsPopup RateCanceled", "wait 0.6");
        Assert.DoesNotContain("open URL", screen);
        Assert.Contains("scene RateUs unloaded", screen);
        Assert.True(SaveManager.HasRated());
    }

    [Fact]
    public void ModeSelect_SlidesTheOtherModeInAndLeavesOneClickable()
    {
        var story = Play.Get<Button>("StoryButton");
        var endless = Play.Get<Button>("EndlessButton");
        // After the slide, Endless sits at x 0 and Story at -400, and only the button at the
        // centre is interactable and fully opaque.
        Play.Type("ModeRight OnClic", "wait 0.4");
        Assert.False(story.interactable);
        Assert.True(endless.interactable);
        Assert.Equal(-400, story.transform.localPosition.x);
        Assert.Equal(0, endless.transform.localPosition.x);
        Assert.Equal(1, Play.Get<Image>("EndlessButton").color.a);

        Play.Type("ModeLeft OnClic", "wait 0.4");
        Assert.True(story.interactable);
        Assert.False(endless.interactable);
        Assert.Equal(0, story.transform.localPosition.x);
    }

    [Fact]
    public void SquareScreen_UsesTheSquareCollectionLayoutAndThe43Illustration()
    {
        // Fresh restarts with an aspect of 3/4 instead of the default 9/16, and the printed
        // start-up output must show the Square layout chosen on the collection animator.
        Assert.Contains("Collection animator Square = True", Play.Fresh(3f / 4));
        var illustration = (RectTransform)Play.Find("IllustrationImage").transform;
        Assert.Equal(760, illustration.sizeDelta.y);
        Assert.Equal(32, illustration.localPosition.y);
    }
}
