using DG.Tweening;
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
            DOTween.defaultAutoPlay = AutoPlay.None;
            DOTween.defaultAutoKill = false;
        }

        [Fact]
        public void NotificationTween_slides_in_holds_slides_out_and_a_click_freezes_it()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform)).GetComponent<RectTransform>();
            canvas.sizeDelta = new Vector2(1000, 500);
            var go = new GameObject("Notification");
            go.SetActive(false);
            var notification = go.AddComponent<NotificationTween>();
            var rect = go.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0.2f, 0);
            rect.anchorMax = new Vector2(0.8f, 1);
            Set(notification, "_canvasRectTransform", canvas, "_tweenShowEase", Ease.OutQuad, "_tweenHideEase", Ease.InQuad,
                "_tweenDuration", 0.5f, "_pauseDuration", 1.0f);
            go.SetActive(true);

            EngineHost.Step();
            Assert.Equal(-600, rect.anchoredPosition.x, 3);

            notification.Show();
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
            Time.timeScale = 1;
            EngineHost.Run(0.5f);
            Assert.Equal(x, rect.anchoredPosition.x);

            notification.ForceHide();
            Assert.Equal(-600, rect.anchoredPosition.x, 3);
        }
    }
}
