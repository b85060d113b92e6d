// Stand-in for DOTween's DOTweenAnimation component: keeps which way the tween plays; draws nothing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool autoPlay = true;
        public float duration = 1f;
        public bool isBackwards, isPlaying;

        public void DORestart() => (isBackwards, isPlaying) = (false, true);
        public void DOPlayBackwards() => (isBackwards, isPlaying) = (true, true);
        public void DOComplete() => isPlaying = false;
    }
}
