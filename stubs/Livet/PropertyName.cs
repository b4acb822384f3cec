// Stand-in for Livet; not the real library.
using System;
using System.Linq.Expressions;

namespace Livet
{
    /// <summary>
    /// Reads the property name from an expression such as () => Name or () => model.Name.
    /// </summary>
    internal static class PropertyName
    {
        internal static string Of(LambdaExpression propertyExpression)
        {
            if (propertyExpression == null) throw new ArgumentNullException(nameof(propertyExpression));
            var body = propertyExpression.Body;
            if (body is UnaryExpression unary && body.NodeType == ExpressionType.Convert) body = unary.Operand;
            if (body is MemberExpression member) return member.Member.Name;
            throw new ArgumentException("The expression must name a property, as in () => Name.", nameof(propertyExpression));
        }
    }
}
