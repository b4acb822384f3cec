// Stand-in for System.Windows.Interactivity (Blend SDK); not the real library.
using System.Collections.Specialized;
using System.Windows;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// An object that can be attached to one DependencyObject (behaviors, triggers, actions).
    /// </summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject dependencyObject);
        void Detach();
    }

    /// <summary>
    /// A collection whose items are attached to the object the collection is attached to,
    /// also when items are added later (as XAML does). Being a Freezable held in a dependency
    /// property gives the items the element's inheritance context, so bindings on them
    /// (e.g. {Binding Messenger}) see the element's DataContext.
    /// </summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject) return;
            if (AssociatedObject != null) throw new InvalidOperationException("The collection is already attached.");
            AssociatedObject = dependencyObject;
            foreach (T item in this) item.Attach(dependencyObject);
        }

        public void Detach()
        {
            if (AssociatedObject == null) return;
            foreach (T item in this) item.Detach();
            AssociatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject == null) return;
            if (e.Action == NotifyCollectionChangedAction.Reset) return;
            if (e.OldItems != null) foreach (T item in e.OldItems) item.Detach();
            if (e.NewItems != null) foreach (T item in e.NewItems) item.Attach(AssociatedObject);
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType(), true);
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior> { }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase> { }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction> { }
}
