// Stand-in for DOTween Pro's DOTweenAnimation component: one tween configured by its public fields,
// made in Awake (or on the first call if the object never woke), with its object as target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these types make a tween in this stub; DOTween Pro also offers rotations, punches,
    /// shakes and more, which here would leave tween null.
    /// </summary>
    public enum DOTweenAnimationType { None, Move, LocalMove, Scale, Color, Fade }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool autoPlay = true;
        public bool autoKill = true;
        public Vector3 endValueV3;
        public float endValueFloat;
        public Color endValueColor = Color.white;
        public UnityEvent onComplete = new UnityEvent();
        [NonSerialized] public Tween tween;

        void Awake() => CreateTween();

        void CreateTween()
        {
            if (tween != null || UnityEngine.Object.IsNull(this)) return;
            Transform tr = transform;
            Func<Vector3, Vector3, float, Vector3> lerp = isRelative ? (s, e, k) => s + e * k : Lerps.V3;
            Tweener t = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    t = new TweenerCore<Vector3>(tr, () => tr.position, v => tr.position = v, endValueV3, duration, lerp);
                    break;
                case DOTweenAnimationType.LocalMove:
                    t = new TweenerCore<Vector3>(tr, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration, lerp);
                    break;
                case DOTweenAnimationType.Scale:
                    t = new TweenerCore<Vector3>(tr, () => tr.localScale, v => tr.localScale = v, endValueV3, duration, lerp);
                    break;
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                    bool color = animationType == DOTweenAnimationType.Color;
                    foreach (var c in GetComponents<Component>())
                    {
                        if (c is Graphic g) t = color ? g.DOColor(endValueColor, duration) : g.DOFade(endValueFloat, duration);
                        else if (c is SpriteRenderer r) t = color ? r.DOColor(endValueColor, duration) : r.DOFade(endValueFloat, duration);
                        if (t != null) break;
                    }
                    break;
            }
            if (t == null) return;
            t.SetDelay(delay).SetEase(easeType).SetLoops(loops).SetId(id).SetAutoKill(autoKill).SetTarget(gameObject)
                .OnComplete(() => onComplete?.Invoke());
            if (!autoPlay) t.Pause();
            tween = t;
        }

        // Makes the tweens of every DOTweenAnimation on the object; false if this one is destroyed.
        bool Ready()
        {
            if (UnityEngine.Object.IsNull(this)) return false;
            foreach (var a in GetComponents<DOTweenAnimation>()) a.CreateTween();
            return true;
        }

        public void DOPlay() { if (Ready()) DOTween.Play(gameObject); }
        public void DOPlayBackwards() { if (Ready()) DOTween.PlayBackwards(gameObject); }
        /// <summary>
        /// fromHere is ignored here; in DOTween Pro it re-evaluates the tween's values from the
        /// current position.
        /// </summary>
        public void DORestart(bool fromHere = false) { if (Ready()) DOTween.Restart(gameObject); }
        public void DORewind() { if (Ready()) DOTween.Rewind(gameObject); }
        public void DOPlayById(string id) { if (Ready()) DOTween.Play(gameObject, id); }
        public void DORestartById(string id) { if (Ready()) DOTween.Restart(gameObject, id); }

        // The tweens of all DOTweenAnimations on this object, in component order.
        public List<Tween> GetTweens()
        {
            var list = new List<Tween>();
            if (!Ready()) return list;
            foreach (var a in GetComponents<DOTweenAnimation>())
                if (a.tween != null) list.Add(a.tween);
            return list;
        }
    }
}
