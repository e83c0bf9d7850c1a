using System;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace AndroidApp.Source.CustomViews
{
    /// <summary>
    /// A RecyclerView that hands its intercepted and own touch events to the handlers set on it
    /// first; an event a handler does not take goes on to the RecyclerView's own handling, so the
    /// list still scrolls up and down.
    /// </summary>
    public class ObservableTouchRecyclerView : RecyclerView
    {
        private Func<View, MotionEvent, bool> _onInterceptTouchEvent;
        private Func<View, MotionEvent, bool> _onTouchEvent;

        public ObservableTouchRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetOnInterceptTouchEvent(Func<View, MotionEvent, bool> handler)
        {
            _onInterceptTouchEvent = handler;
        }

        public void SetOnTouchEvent(Func<View, MotionEvent, bool> handler)
        {
            _onTouchEvent = handler;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return _onInterceptTouchEvent?.Invoke(this, ev) == true || base.OnInterceptTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return _onTouchEvent?.Invoke(this, e) == true || base.OnTouchEvent(e);
        }
    }
}
