// Stand-in for the Unity engine: the physics, rendering, audio, UI and scene parts that src's scripts
// call. What a player would see or hear is written to standard output.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>
        /// An impulse on a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;

        /// <summary>
        /// Moves the body at once; Unity moves it during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider;

        public GameObject gameObject;

        public Transform transform => gameObject.transform;
    }

    /// <summary>
    /// Applies no spring force; Unity's joint pulls its body toward the connected anchor.
    /// </summary>
    public class SpringJoint2D : Behaviour
    {
    }

    /// <summary>
    /// Marks an object whose contacts are particle collisions.
    /// </summary>
    public class ParticleSystem : Component
    {
    }

    public class Material : Object
    {
    }

    public class SpriteRenderer : Component
    {
        private Material shown;

        public Material material
        {
            get => shown;
            set
            {
                shown = value;
                Console.WriteLine($"{gameObject.name} material {value.name}");
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public float volume = 1, pitch = 1;

        public bool loop;

        public void Play() => Console.WriteLine($"sound {clip.name}");
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        /// <summary>
        /// Always reports success; Unity returns false when the mixer has no exposed parameter of
        /// that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            Console.WriteLine($"mixer {name} {value}");
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        private string shown;

        public string text
        {
            get => shown;
            set
            {
                if (shown != value)
                {
                    Console.WriteLine($"{gameObject.name}: {value}");
                }
                shown = value;
            }
        }
    }

    public class Button : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;

        private float at;

        public float value
        {
            get => at;
            set => at = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class Image : Behaviour
    {
        private float fill;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp(value, 0, 1);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene changes at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}
