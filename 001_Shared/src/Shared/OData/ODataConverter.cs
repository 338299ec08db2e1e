/*
 * Collects conditions on a model's properties and joins them into an OData $filter query string.
 * ODataConverter<T>.Where names the property from a lambda through MemberName, maps the condition
 * to an OData operator and appends the value text. GetQueryString joins all the conditions with
 * "and".
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Eclipse.Logbook.OData
{
    /// <summary>
    /// Builds an OData filter template from conditions on a model's properties, e.g. ?$filter=DriverId eq {0} and Start ge {1}
    /// </summary>
    public static class ODataConverter
    {
        public static ODataConverter<T> Get<T>()
        {
            return new ODataConverter<T>();
        }

        public static string Operator(ConditionTypes condition)
        {
            switch (condition)
            {
                case ConditionTypes.EqualTo: return "eq";
                case ConditionTypes.NotEqualTo: return "ne";
                case ConditionTypes.GreaterThan: return "gt";
                case ConditionTypes.LessThan: return "lt";
                case ConditionTypes.GreaterThanOrEqualTo: return "ge";
                // Every condition value not listed above maps to le.
                default: return "le";
            }
        }

        /// <summary>
        /// The property path a member access on the parameter names (each.Office.Name gives Office/Name), or null.
        /// </summary>
        public static string MemberName(Expression node, ParameterExpression parameter)
        {
            // Strips boxing conversions, as in each => (object)each.Start, so value-type
            // properties are still found.
            while (node.NodeType == ExpressionType.Convert || node.NodeType == ExpressionType.ConvertChecked)
                node = ((UnaryExpression)node).Operand;

            var names = new List<string>();
            var member = node as MemberExpression;
            while (member != null)
            {
                names.Insert(0, member.Member.Name);
                // With a null parameter, any parameter ends the walk; otherwise only the given one
                // does, and a chain rooted elsewhere gives null.
                if (member.Expression == parameter || (parameter == null && member.Expression is ParameterExpression))
                    return string.Join("/", names);
                member = member.Expression as MemberExpression;
            }
            return null;
        }
    }

    public class ODataConverter<T>
    {
        private readonly List<string> conditions = new List<string>();

        public ODataConverter<T> Where(Expression<Func<T, object>> property, ConditionTypes condition, string value)
        {
            // The value goes in as given. For example, DriverId with EqualTo and "{0}" adds
            // "DriverId eq {0}".
            conditions.Add(ODataConverter.MemberName(property.Body, property.Parameters[0]) + " " + ODataConverter.Operator(condition) + " " + value);
            return this;
        }

        public string GetQueryString()
        {
            // No conditions give an empty string, not a bare "?$filter=".
            return conditions.Count == 0 ? string.Empty : "?$filter=" + string.Join(" and ", conditions);
        }
    }
}
