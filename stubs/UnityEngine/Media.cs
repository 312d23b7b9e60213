// A plain stand-in for the Unity engine: art, sound, animation and particles. Sound, triggers and
// particles are not rendered; sounds and triggers are written to standard output.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("sound: " + clip?.name);
        }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
            Console.WriteLine("trigger: " + gameObject.name + " " + name);
        }
    }

    public class ParticleSystem : Component
    {
        private bool emitting;

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>
        /// A view of its system: setting enabled on a copy reaches the system.
        /// </summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.emitting;
                set => system.emitting = value;
            }
        }
    }
}
