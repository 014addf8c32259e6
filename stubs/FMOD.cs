// Stand-in for FMOD (no sound): buses keep their volume per path, one-shots are logged, and the
// banks asked for report as loaded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class BankRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        internal static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        /// <summary>
        /// Always true here, while FMOD reports true only once every requested bank has loaded.
        /// </summary>
        public static bool HaveAllBanksLoaded => true;

        public static FMOD.Studio.Bus GetBus(string path) => new FMOD.Studio.Bus(path);

        public static void PlayOneShot(EventReference eventReference, Vector3 position) =>
            Console.WriteLine("[fmod] play " + eventReference.Path);

        public static void LoadBank(string bankName, bool loadSamples) => Console.WriteLine("[fmod] bank " + bankName + " loaded");

        public static bool AnySampleDataLoading() => false;
    }
}

namespace FMOD.Studio
{
    public struct Bus
    {
        private readonly string path;

        internal Bus(string path) => this.path = path;

        public void setVolume(float volume)
        {
            FMODUnity.RuntimeManager.volumes[path] = volume;
            Console.WriteLine("[fmod] " + path + " volume " + volume);
        }

        /// <summary>
        /// Returns void here, not FMOD's RESULT, and a bus never set reads 1.
        /// </summary>
        public void getVolume(out float volume) =>
            volume = path != null && FMODUnity.RuntimeManager.volumes.TryGetValue(path, out var v) ? v : 1f;
    }
}
