/*
 * On enable, screens with an aspect above 0.74, such as 3:4 portrait at 0.75, move and resize the
 * illustration to pos43 and Size43; other screens keep its layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class IlluResizer : MonoBehaviour
{
    public Vector2 Size169;
    public Vector2 Size43;
    public Image Illu;
    public Vector2 pos43 = new Vector2(0,32);

    void OnEnable ()
    {
        if (Camera.main.aspect > 0.74f)
        {
            Illu.GetComponent<RectTransform>().localPosition = pos43;
            Illu.GetComponent<RectTransform>().sizeDelta = Size43;

            
        }

	}
	
}
