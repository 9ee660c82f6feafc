using System;
using System.Linq.Expressions;

namespace Renmelor.Pixort.Utility
{
    public static class Util
    {
        /// <summary>
        /// The name of the property the expression reads, as in NameOf((Photo p) => p.Name); a
        /// value-type property comes wrapped in a conversion to object, which is looked through.
        /// </summary>
        public static string NameOf<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body;
            var conversion = body as UnaryExpression;
            if (conversion != null && conversion.NodeType == ExpressionType.Convert)
            {
                body = conversion.Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }
    }
}
