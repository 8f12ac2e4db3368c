/*
 * Gets a property's name from a lambda such as c => c.NumAvailable, giving "NumAvailable".
 */
using System;
using System.Linq.Expressions;

namespace DocumentModelPCL.Services
{
    public class Utils
    {

        public static string PropertyName<T>(Expression<Func<T, object>> expression)
        {
            // Value-type properties are boxed to object, so their member access sits inside a
            // conversion node; any other lambda body returns null.
            var body = (expression.Body as MemberExpression) ??
               (expression.Body is UnaryExpression ? ((UnaryExpression)expression.Body).Operand as MemberExpression : null);

            if (body == null)
                return null;

            return body.Member.Name;
        }

    }
}
