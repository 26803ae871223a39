/*
 * Holds a named, ordered list of filter criteria and turns it into one text expression.
 * BuildExpression walks the criteria in list order and writes each column followed by the
 * sub-expression from BuildSubExpression. Every criterion after the first is prefixed by its own
 * logical operator, so the first criterion's operator is never written. BuildSubExpression doubles
 * single quotes in string values, then picks a comparison or a LIKE pattern from the operator.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BRINELIX.Tools.Scanner
{
	public class FilterItem : DataItem
	{
		public FilterItem ()
			: this ("")
		{
		}

		/// <summary>
		/// Starts with an empty criteria list, so BuildExpression on a new item returns an empty
		/// string.
		/// </summary>
		public FilterItem (string name)
			: base (name)
		{
			this.Criteria = new List<FilterCriteria> ();
		}

		/// <summary>
		/// The private setter fixes the list instance; callers add, remove and reorder criteria
		/// through it.
		/// </summary>
		public List<FilterCriteria> Criteria { get; private set; }

		public string BuildExpression ()
		{
			int criteriaCnt = this.Criteria.Count;
			StringBuilder expression = new StringBuilder ();

			for (int i = 0; i < criteriaCnt; i++) {
				FilterCriteria criteria = this.Criteria[i];

				if (i == 0) {
					expression.AppendFormat ("{0} {1}", criteria.Column, this.BuildSubExpression (criteria.Operator,
					                                                                              criteria.Value));
				} else {
					// For Name EqualTo "it's" followed by Or Size GreaterThan 5, the result is:
					// Name = 'it''s' Or Size > 5.
					expression.AppendFormat (" {0} {1} {2}", criteria.LogicalOperator, criteria.Column,
					                         this.BuildSubExpression (criteria.Operator, criteria.Value));
				}
			}

			return expression.ToString ();
		}

		private string BuildSubExpression (FilterOperator op, object value)
		{
			string subExp = string.Empty;
			// GetType is called on value, so value must not be null; only System.String counts as
			// text and gets quotes.
			bool isText = (Type.GetTypeCode (value.GetType ()) == TypeCode.String);

			if (isText) {
				// Doubling quotes keeps a value inside one quoted literal: it's becomes it''s.
				value = ((string) value).Replace ("'", "''");
			}

			// Only string values are quoted for comparisons; numbers are written unquoted. A LIKE
			// pattern is always quoted. An operator not listed here yields an empty sub-expression.
			switch (op) {
				case FilterOperator.GreaterThan:
					subExp = string.Format (isText ? "> '{0}'" : "> {0}", value);
					break;
				case FilterOperator.LessThan:
					subExp = string.Format (isText ? "< '{0}'" : "< {0}", value);
					break;
				case FilterOperator.GreaterThanOrEqual:
					subExp = string.Format (isText ? ">= '{0}'" : ">= {0}", value);
					break;
				case FilterOperator.LessThanOrEqual:
					subExp = string.Format (isText ? "<= '{0}'" : "<= {0}", value);
					break;
				case FilterOperator.EqualTo:
					subExp = string.Format (isText ? "= '{0}'" : "= {0}", value);
					break;
				case FilterOperator.NotEqualTo:
					subExp = string.Format (isText ? "<> '{0}'" : "<> {0}", value);
					break;
				case FilterOperator.BeginsWith:
					subExp = string.Format ("LIKE '{0}*'", value);
					break;
				case FilterOperator.NotBeginWith:
					subExp = string.Format ("NOT LIKE '{0}*'", value);
					break;
				case FilterOperator.EndsWith:
					subExp = string.Format ("LIKE '*{0}'", value);
					break;
				case FilterOperator.NotEndWith:
					subExp = string.Format ("NOT LIKE '*{0}'", value);
					break;
				case FilterOperator.Contains:
					subExp = string.Format ("LIKE '*{0}*'", value);
					break;
				case FilterOperator.NotContain:
					subExp = string.Format ("NOT LIKE '*{0}*'", value);
					break;
			}

			return subExp;
		}
	}
}
