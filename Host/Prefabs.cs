// The prefabs that the scripts load from Resources, built in code and registered under their path.
using UnityEngine;
using static Host.Builder;

namespace Host
{
    public static class Prefabs
    {
        public static void Register()
        {
            Resources.Register("Prefabs/BGMPlayer", Engine.Prefab(() =>
            {
                var go = Obj("BGMPlayer");
                go.AddComponent<AudioSource>();
                return go;
            }));
            Resources.Register("Prefabs/EffectAudio", Engine.Prefab(() =>
            {
                var go = Obj("EffectAudio");
                go.AddComponent<AudioSource>();
                go.AddComponent<SFAudioController>();
                return go;
            }));
        }
    }
}
