/*
 * Collects one OData filter per Queryable.Where call in a query expression and joins them into a
 * query string. VisitMethodCall visits the source before its own predicate, so a chain's filters
 * are stored in the order the Where calls were written. Translate turns each predicate into text
 * recursively, using Group for nested and/or, Operator for comparisons, and Evaluate with Literal
 * for the value side. Call GetQueryString after Visit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.OData
{
    /// <summary>
    /// Turns the Where clauses of a LINQ query into an OData query string: ?$filter=Number eq 'T12' and EndDate eq null
    /// </summary>
    public class ODataExpressionVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Nothing here clears it, so one visitor serves one query.
        /// </summary>
        private readonly List<string> filters = new List<string>();

        /// <summary>
        /// Calls on types other than Queryable go to the base visitor. Any other Queryable method,
        /// such as OrderBy or Take, throws.
        /// </summary>
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node.Method.DeclaringType != typeof(Queryable))
                return base.VisitMethodCall(node);
            if (node.Method.Name != "Where")
                throw new NotSupportedException("OData query: " + node.Method.Name + " is not supported.");

            Visit(node.Arguments[0]);
            var lambda = (LambdaExpression)StripQuotes(node.Arguments[1]);
            filters.Add(Translate(lambda.Body, lambda.Parameters[0]));
            return node;
        }

        public string GetQueryString()
        {
            if (filters.Count == 0)
                return string.Empty;
            // Filters 'A eq 1' and 'B eq 2' become '(A eq 1) and (B eq 2)'. This keeps an or
            // inside one Where from binding across the and.
            var filter = filters.Count == 1 ? filters[0] : string.Join(" and ", filters.Select(each => "(" + each + ")"));
            return "?$filter=" + Uri.EscapeDataString(filter);
        }

        private static Expression StripQuotes(Expression expression)
        {
            while (expression.NodeType == ExpressionType.Quote)
                expression = ((UnaryExpression)expression).Operand;
            return expression;
        }

        private static string Translate(Expression node, ParameterExpression parameter)
        {
            // A bare predicate is allowed only as a bool member: x => x.IsActive gives 'IsActive
            // eq true', and anything else throws.
            var binary = node as BinaryExpression;
            if (binary == null)
            {
                var member = ODataConverter.MemberName(node, parameter);
                if (member != null && node.Type == typeof(bool))
                    return member + " eq true";
                throw new NotSupportedException("OData query: " + node + " is not supported.");
            }

            if (binary.NodeType == ExpressionType.AndAlso || binary.NodeType == ExpressionType.OrElse)
            {
                var op = binary.NodeType == ExpressionType.AndAlso ? " and " : " or ";
                return Group(binary.Left, binary.NodeType, parameter) + op + Group(binary.Right, binary.NodeType, parameter);
            }

            // The side for which MemberName gives null is computed as a value. Exactly one side
            // must be a member, so comparing two members or two constants throws.
            var left = ODataConverter.MemberName(binary.Left, parameter);
            var right = ODataConverter.MemberName(binary.Right, parameter);
            if (left != null && right == null)
                return left + " " + Operator(binary.NodeType, false) + " " + Literal(Evaluate(binary.Right));
            // With the member on the right, the comparison is mirrored: 5 < x.Count gives 'Count
            // gt 5'.
            if (right != null && left == null)
                return right + " " + Operator(binary.NodeType, true) + " " + Literal(Evaluate(binary.Left));
            throw new NotSupportedException("OData query: " + node + " is not supported.");
        }

        private static string Group(Expression node, ExpressionType parent, ParameterExpression parameter)
        {
            var text = Translate(node, parameter);
            // Only a nested and/or of the other kind is parenthesized: a && (b || c) gives 'a and
            // (b or c)', while a && b && c stays flat.
            var isOther = (node.NodeType == ExpressionType.AndAlso || node.NodeType == ExpressionType.OrElse) && node.NodeType != parent;
            return isOther ? "(" + text + ")" : text;
        }

        private static string Operator(ExpressionType type, bool swapped)
        {
            switch (type)
            {
                case ExpressionType.Equal: return ODataConverter.Operator(ConditionTypes.EqualTo);
                case ExpressionType.NotEqual: return ODataConverter.Operator(ConditionTypes.NotEqualTo);
                case ExpressionType.GreaterThan: return ODataConverter.Operator(swapped ? ConditionTypes.LessThan : ConditionTypes.GreaterThan);
                case ExpressionType.GreaterThanOrEqual: return ODataConverter.Operator(swapped ? ConditionTypes.LessThanOrEqualTo : ConditionTypes.GreaterThanOrEqualTo);
                case ExpressionType.LessThan: return ODataConverter.Operator(swapped ? ConditionTypes.GreaterThan : ConditionTypes.LessThan);
                case ExpressionType.LessThanOrEqual: return ODataConverter.Operator(swapped ? ConditionTypes.GreaterThanOrEqualTo : ConditionTypes.LessThanOrEqualTo);
            }
            throw new NotSupportedException("OData query: operator " + type + " is not supported.");
        }

        private static object Evaluate(Expression expression)
        {
            // Runs the expression now, so a captured variable's value at translation time is what
            // goes into the filter.
            return Expression.Lambda(expression).Compile().DynamicInvoke();
        }

        private static string Literal(object value)
        {
            if (value == null) return "null";
            // Single quotes are doubled: O'Neil becomes 'O''Neil'.
            if (value is string) return "'" + ((string)value).Replace("'", "''") + "'";
            if (value is bool) return (bool)value ? "true" : "false";
            // Only whole seconds are written, and the DateTime's Kind is not part of the text.
            if (value is DateTime) return "datetime'" + ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (value is Guid) return "guid'" + value + "'";
            // Enums are written as their underlying number, not their name.
            if (value is Enum) return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            // Invariant culture keeps 1.5 as '1.5' whatever the device's decimal separator.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
