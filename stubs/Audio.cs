// Stand-in for the audio middleware (FMODUnity, FMOD.Studio): prints each sound played, and keeps and
// prints each bus's mute.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class EventRefAttribute : Attribute { }

    public class BusNotFoundException : Exception
    {
        public BusNotFoundException(string path) : base("bus not found: " + path) { }
    }

    public static class RuntimeManager
    {
        internal static readonly Dictionary<string, Bus> s_buses = new Dictionary<string, Bus>();

        public static void PlayOneShot(string path) => EngineHost.Print("sound " + path);

        /// <summary>A bus for a "bus:/" path; any other path throws BusNotFoundException.</summary>
        public static Bus GetBus(string path)
        {
            if (!path.StartsWith("bus:/"))
                throw new BusNotFoundException(path);
            if (!s_buses.TryGetValue(path, out var bus))
                s_buses[path] = bus = new Bus(path);
            return bus;
        }
    }
}

namespace FMOD.Studio
{
    public class Bus
    {
        readonly string m_path;
        public bool Muted { get; private set; }
        internal Bus(string path) { m_path = path; }

        public void setMute(bool mute)
        {
            Muted = mute;
            EngineHost.Print("bus " + m_path + (mute ? " muted" : " playing"));
        }
    }
}
