// Stand-in for the Unity engine (not Unity's code): components and assets that keep what is set on them.
// Nothing is drawn or played: sprites are blank, sounds silent.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Sprite : Object {
        public Bounds bounds = new Bounds { extents = new Vector3(0.5f, 0.5f, 0) };
    }
    public class AudioClip : Object { }
    public class Font : Object { }
    public class GUISkin : Object { }

    public class Material : Object {
        public Color color = Color.white;
        public void SetColor(string propertyName, Color value) { color = value; }
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        [NonSerialized] Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } }
    }

    public class LineRenderer : Behaviour {
        [NonSerialized] public Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { positions = new Vector3[count]; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        /// <summary>
        /// Colours are ignored in this stub, while Unity's SetColors sets the line's start and end
        /// colours.
        /// </summary>
        public void SetColors(Color start, Color end) { }
    }

    public class ParticleSystem : Component {
        public float emissionRate = 10;
    }

    public class TextMesh : Component {
        public string text = "";
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        [NonSerialized] bool playing;
        /// <summary>
        /// Stays true from Play until Stop, while in Unity a source that is not looping stops
        /// playing when its clip ends.
        /// </summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Plays nothing in this stub, while Unity plays the clip at that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Camera : Behaviour {
        public static Camera main {
            get {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public class Canvas : Behaviour { }

    public struct AnimatorStateInfo {
        public int fullPathHash;
    }

    // Parameters only: the controller assets don't exist, so the host may give a trigger the state that it leads
    // to (states), reached after the transition's time.
    public class Animator : Behaviour {
        public Dictionary<string, string> states = new Dictionary<string, string>();
        public float transitionTime;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] int state, nextState;
        [NonSerialized] float nextTime;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) {
            string next;
            if (!states.TryGetValue(name, out next)) return;
            state = 0;
            nextState = StringToHash(next);
            nextTime = Time.time + transitionTime;
        }
        /// <summary>
        /// The layer index is ignored here, unlike in Unity.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            if (nextState != 0 && Time.time >= nextTime) {
                state = nextState;
                nextState = 0;
            }
            return new AnimatorStateInfo { fullPathHash = state };
        }
        public static int StringToHash(string name) {
            int h = 17;
            foreach (char c in name) h = h * 31 + c;
            return h;
        }
    }

    public class HideInInspector : Attribute { }

    public enum KeyCode { DownArrow, Z, X, C }
}
