// Stand-in for the Bone2D plug-in's Armature: a rig whose animations are states of a Unity Animator.
using System;
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        public string[] animNames;
        public float[] clipLengths;

        Color _color = Color.white;
        int _animIndex;
        Action onDone;
        float timeLeft;

        public Animator animator
        {
            get
            {
                var a = GetComponent<Animator>();
                return a != null ? a : gameObject.AddComponent<Animator>();
            }
        }

        public int animIndex
        {
            get { return _animIndex; }
            set { PlayAnimationByIndex(value); }
        }

        // Tints the rig: each renderer gets this color times its slot's color.
        public Color color
        {
            get { return _color; }
            set
            {
                _color = value;
                foreach (var r in GetComponentsInChildren<SpriteRenderer>(true))
                {
                    var slot = Slot.Up<Slot>(r.transform);
                    r.color = slot != null ? value * slot.color : value;
                }
            }
        }

        // Plays animation `index`; onDone runs once its clip has played through (at the animator's speed),
        // unless another animation is started first.
        public void PlayAnimationByIndex(int index, Action onDone = null)
        {
            _animIndex = index;
            bool named = animNames != null && index < animNames.Length && !string.IsNullOrEmpty(animNames[index]);
            animator.Play(named ? animNames[index] : index.ToString());
            timeLeft = clipLengths != null && index < clipLengths.Length ? clipLengths[index] : 1f;
            this.onDone = onDone;
        }

        void Update()
        {
            if (onDone == null) return;
            timeLeft -= Time.deltaTime * animator.speed;
            if (timeLeft > 1e-4f) return;
            var done = onDone;
            onDone = null;
            done();
        }
    }
}
