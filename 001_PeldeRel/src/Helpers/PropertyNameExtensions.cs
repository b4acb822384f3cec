/*
 * Turns a lambda such as r => r.quantity into the string "quantity" by reading the member from the
 * expression tree, so column names are checked by the compiler.
 */
using PeldeRel.Models;
using System;
using System.Linq.Expressions;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// 式からプロパティ名を取得します（グリッドの列名との比較用）。
    /// </summary>
    public static class PropertyNameExtensions
    {
        /// <summary>
        /// 伝票明細のプロパティ名を返します。例：typeof(t_project_slip_details).GetPropertyName(r => r.quantity) は "quantity"
        /// </summary>
        /// <param name="type">対象の型</param>
        /// <param name="expression">プロパティを指す式</param>
        /// <returns>プロパティ名</returns>
        public static string GetPropertyName(this Type type, Expression<Func<t_project_slip_details, object>> expression)
        {
            var body = expression.Body;
            // 値型のプロパティはobjectへのボックス化（Convert）で包まれる
            if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
            {
                // For an int property the body is Convert(r.quantity); unwrapping it leaves the
                // member access.
                body = unary.Operand;
            }
            // Any body that is not a member access, such as r => r.quantity * 2, makes this cast
            // throw InvalidCastException.
            return ((MemberExpression)body).Member.Name;
        }
    }
}
