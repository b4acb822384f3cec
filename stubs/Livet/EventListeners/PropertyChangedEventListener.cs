// Stand-in for Livet; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Livet.EventListeners
{
    /// <summary>
    /// Listens to a source's PropertyChanged and calls the handlers registered for the changed property.
    /// The source holds this listener (a strong subscription), so it lives as long as the source
    /// even when the caller keeps it only in a local. Handlers may also be given in a collection
    /// initializer: new PropertyChangedEventListener(source) { { () => source.Prop, handler } }.
    /// </summary>
    public sealed class PropertyChangedEventListener : IEnumerable
    {
        private readonly Dictionary<string, List<PropertyChangedEventHandler>> _handlers =
            new Dictionary<string, List<PropertyChangedEventHandler>>();

        public PropertyChangedEventListener(INotifyPropertyChanged source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            source.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Calls the handler when the property named by the expression (its last member) changes.
        /// </summary>
        public void RegisterHandler<T>(Expression<Func<T>> propertyExpression, PropertyChangedEventHandler handler)
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            var name = PropertyName.Of(propertyExpression);
            if (!_handlers.TryGetValue(name, out var list))
            {
                _handlers[name] = list = new List<PropertyChangedEventHandler>();
            }
            list.Add(handler);
        }

        /// <summary>
        /// The collection-initializer form of RegisterHandler.
        /// </summary>
        public void Add<T>(Expression<Func<T>> propertyExpression, PropertyChangedEventHandler handler)
        {
            RegisterHandler(propertyExpression, handler);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _handlers.GetEnumerator();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                // An empty name means every property changed.
                foreach (var list in new List<List<PropertyChangedEventHandler>>(_handlers.Values))
                {
                    foreach (var handler in list.ToArray()) handler(sender, e);
                }
            }
            else if (_handlers.TryGetValue(e.PropertyName, out var list))
            {
                foreach (var handler in list.ToArray()) handler(sender, e);
            }
        }
    }
}
