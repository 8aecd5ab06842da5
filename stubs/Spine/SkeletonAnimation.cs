// Stand-in for Spine's SkeletonAnimation component (Spine.Unity): no skeleton, only the animation state.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        AnimationState _state;

        public AnimationState state => _state ?? (_state = new AnimationState());
    }
}
