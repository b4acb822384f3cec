// Stand-in for GrapeCity SpreadGrid for WPF (GrapeCity.WPF.SpreadGrid): reads and writes the bound
// items' properties by name, converting values the way a binding does.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace GrapeCity.Windows.SpreadGrid
{
    internal static class DataAccess
    {
        /// <summary>
        /// "a.b.c" の形のプロパティパスの値を返します。途中が null なら null です。
        /// </summary>
        internal static object GetPath(object item, string path)
        {
            object current = item;
            foreach (string name in path.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }

                PropertyInfo property = current.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    return null;
                }

                current = property.GetValue(current, null);
            }

            return current;
        }

        /// <summary>
        /// プロパティパスの値を書き込みます。値を型に合わせられないときは false を返し、何も書きません。
        /// </summary>
        internal static bool SetPath(object item, string path, object value)
        {
            int last = path.LastIndexOf('.');
            object target = last < 0 ? item : GetPath(item, path.Substring(0, last));
            if (target == null)
            {
                return false;
            }

            PropertyInfo property = target.GetType().GetProperty(path.Substring(last + 1), BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.CanWrite)
            {
                return false;
            }

            object converted;
            if (!TryConvert(value, property.PropertyType, out converted))
            {
                return false;
            }

            property.SetValue(target, converted, null);
            return true;
        }

        internal static Type GetPathType(object item, string path)
        {
            int last = path.LastIndexOf('.');
            object target = last < 0 ? item : GetPath(item, path.Substring(0, last));
            PropertyInfo property = target?.GetType().GetProperty(path.Substring(last + 1), BindingFlags.Public | BindingFlags.Instance);
            return property?.PropertyType;
        }

        internal static bool TryConvert(object value, Type type, out object converted)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            bool acceptsNull = !type.IsValueType || underlying != null;
            Type target = underlying ?? type;

            if (value == null || (value is string text && text.Length == 0 && target != typeof(string) && target != typeof(object)))
            {
                converted = acceptsNull ? null : Activator.CreateInstance(type);
                return true;
            }

            if (type.IsInstanceOfType(value))
            {
                converted = value;
                return true;
            }

            try
            {
                if (target.IsEnum)
                {
                    converted = value is string name ? Enum.Parse(target, name) : Enum.ToObject(target, value);
                }
                else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    converted = Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
                }
                else
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(target);
                    if (!converter.CanConvertFrom(value.GetType()))
                    {
                        converted = null;
                        return false;
                    }

                    converted = converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
                }

                return true;
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (ArgumentException)
            {
            }

            converted = null;
            return false;
        }
    }
}
