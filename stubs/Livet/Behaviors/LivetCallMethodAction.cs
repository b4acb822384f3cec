// Stand-in for Livet; not the real library.
using System;
using System.Runtime.ExceptionServices;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace Livet.Behaviors
{
    /// <summary>
    /// Calls the public method MethodName of MethodTarget (e.g. {Binding}, the view model), typically
    /// from an EventTrigger on Loaded; with MethodParameter set, the one-argument overload that takes it.
    /// </summary>
    public class LivetCallMethodAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty MethodTargetProperty =
            DependencyProperty.Register("MethodTarget", typeof(object), typeof(LivetCallMethodAction));

        public static readonly DependencyProperty MethodNameProperty =
            DependencyProperty.Register("MethodName", typeof(string), typeof(LivetCallMethodAction));

        public static readonly DependencyProperty MethodParameterProperty =
            DependencyProperty.Register("MethodParameter", typeof(object), typeof(LivetCallMethodAction));

        public object MethodParameter
        {
            get { return GetValue(MethodParameterProperty); }
            set { SetValue(MethodParameterProperty, value); }
        }

        public object MethodTarget
        {
            get { return GetValue(MethodTargetProperty); }
            set { SetValue(MethodTargetProperty, value); }
        }

        public string MethodName
        {
            get { return (string)GetValue(MethodNameProperty); }
            set { SetValue(MethodNameProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            var target = MethodTarget;
            if (target == null || string.IsNullOrEmpty(MethodName)) return;
            var argument = MethodParameter;
            var argumentTypes = argument == null ? Type.EmptyTypes : new[] { argument.GetType() };
            var method = target.GetType().GetMethod(MethodName, BindingFlags.Public | BindingFlags.Instance, null, argumentTypes, null);
            if (method == null)
                throw new ArgumentException($"{target.GetType().Name} has no public method {MethodName}({(argument == null ? "" : argument.GetType().Name)}).");
            try
            {
                method.Invoke(target, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
