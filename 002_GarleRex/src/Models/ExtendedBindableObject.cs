/*
 * Raises property-changed with a name taken from a lambda such as () => Name, so a rename is
 * carried into the event.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace GarleRex.Models
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression memberExpression;

            var lambda = (LambdaExpression)expression;
            // A conversion wrapping the member access, as when the lambda's type differs from the
            // property's, is unwrapped first. A body that is not a member access throws
            // InvalidCastException.
            if (lambda.Body is UnaryExpression)
            {
                memberExpression = (MemberExpression)((UnaryExpression)lambda.Body).Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambda.Body;
            }

            return memberExpression.Member;
        }
    }
}
