/*
 * Exercises two UI animation components under a stepped engine host, advancing DOTween by explicit
 * amounts of simulated time. Each test builds GameObjects, fills private fields through Set with
 * name/value pairs, calls public methods, then checks position, text, alpha or time scale.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Inspector;

namespace Tests.Library
{
    public class TweenTests
    {
        public TweenTests()
        {
            EngineHost.Reset();
            // With no auto-play and no auto-kill, tweens start only when code plays them and stay
            // alive after completing.
            DOTween.defaultAutoPlay = AutoPlay.None;
            DOTween.defaultAutoKill = false;
        }

        [Fact]
        public void NotificationTween_slides_in_holds_slides_out_and_a_click_freezes_it()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform)).GetComponent<RectTransform>();
            canvas.sizeDelta = new Vector2(1000, 500);
            var go = new GameObject("Notification");
            // Kept inactive while its fields are set, so Unity runs the component's enable-time
            // setup only once they are in place.
            go.SetActive(false);
            var notification = go.AddComponent<NotificationTween>();
            var rect = go.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0.2f, 0);
            rect.anchorMax = new Vector2(0.8f, 1);
            Set(notification, "_canvasRectTransform", canvas, "_tweenShowEase", Ease.OutQuad, "_tweenHideEase", Ease.InQuad,
                "_tweenDuration", 0.5f, "_pauseDuration", 1.0f);
            go.SetActive(true);

            EngineHost.Step();
            // The -600 is the notification's width: anchors 0.2 to 0.8 span 0.6 of the 1000-wide
            // canvas, so it starts just off the left edge.
            Assert.Equal(-600, rect.anchoredPosition.x, 3);

            notification.Show();
            // With 0.5s slides and a 1.0s hold, 0.3s is mid slide-in, 1.3s falls in the hold (0.5
            // to 1.5) and 2.1s is past the 2.0s slide-out end.
            EngineHost.Run(0.3f);
            Assert.InRange(rect.anchoredPosition.x, -599, -1);
            EngineHost.Run(1.0f);
            Assert.Equal(0, rect.anchoredPosition.x, 3);
            EngineHost.Run(0.8f);
            Assert.Equal(-600, rect.anchoredPosition.x, 3);

            notification.Show();
            EngineHost.Run(0.3f);
            float x = rect.anchoredPosition.x;
            go.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(0, Time.timeScale);
            // Time scale is set back before running, so an unchanged position shows the tween
            // itself is paused.
            Time.timeScale = 1;
            EngineHost.Run(0.5f);
            Assert.Equal(x, rect.anchoredPosition.x);
            go.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, Time.timeScale);
            EngineHost.Run(0.1f);
            Assert.True(rect.anchoredPosition.x > x);

            notification.ForceHide();
            Assert.Equal(-600, rect.anchoredPosition.x, 3);
        }

        [Fact]
        public void Countdown_and_failure_screen_play_again_after_being_disabled()
        {
            var touch = new GameObject("Touch").AddComponent<CanvasGroup>();
            var failedGroup = new GameObject("Failed").AddComponent<CanvasGroup>();
            failedGroup.alpha = 0;
            var text = new GameObject("CountdownText", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            var go = new GameObject("Screens");
            var intro = go.AddComponent<IntroSequence>();
            var failed = go.AddComponent<LevelFailedSequence>();
            Set(intro, "_countDownCanvasGroup", touch, "_touchControllerCanvasGroup", touch,
                "_countdownTextRectTransform", text.transform, "_countdownText", text);
            Set(failed, "_levelFailedCanvasGroup", failedGroup, "_touchControllerCanvasGroup", touch);
            intro.PlaySequenceForward();
            failed.PlaySequenceForward();
            EngineHost.Run(0.1f);

            // Disabling and re-enabling the host before replaying checks that both sequences still
            // play through.
            go.SetActive(false);
            go.SetActive(true);
            intro.PlaySequenceForward();
            failed.PlaySequenceForward();
            EngineHost.Run(1.1f);
            Assert.Equal("2", text.text);
            Assert.Equal(1, failedGroup.alpha);
        }
    }
}
