// Stand-in for System.Windows.Interactivity (Blend SDK); not the real library.
using System.Reflection;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Fires its actions when the named CLR event of the element it is attached to is raised
    /// (default "Loaded"); the event's arguments are the actions' parameter.
    /// </summary>
    public class EventTrigger : TriggerBase<DependencyObject>
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register("EventName", typeof(string), typeof(EventTrigger),
                new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);

        private EventInfo _event;
        private Delegate _handler;
        private object _source;

        public EventTrigger() { }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            HookEvent();
        }

        protected override void OnDetaching()
        {
            UnhookEvent();
            base.OnDetaching();
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (EventTrigger)d;
            trigger.UnhookEvent();
            trigger.HookEvent();
        }

        private void HookEvent()
        {
            // This stub always listens on the associated object; the real EventTrigger can instead
            // listen on the object given by SourceObject or SourceName when one is set.
            _source = AssociatedObject;
            if (_source == null || string.IsNullOrEmpty(EventName)) return;
            _event = _source.GetType().GetEvent(EventName);
            if (_event == null)
                throw new ArgumentException($"{_source.GetType().Name} has no event {EventName}.");
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, OnEventMethod);
            _event.AddEventHandler(_source, _handler);
        }

        private void UnhookEvent()
        {
            if (_event != null && _source != null) _event.RemoveEventHandler(_source, _handler);
            _event = null;
            _handler = null;
            _source = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
