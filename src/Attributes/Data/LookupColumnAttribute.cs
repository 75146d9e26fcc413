/*
 * Property attribute describing one lookup column: caption, optional custom field, width, order
 * index and a DevExpress ColumnSortOrder. The four constructors each fill a different subset, and
 * every field they skip keeps its initial value, so Width stays 200 and Order stays 0.
 */
using System;
using DevExpress.Data;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class LookupColumnAttribute : Attribute
	{
		private string _caption;
		private string _customField;
		/// <summary>
		/// Initial width; the one- and two-argument constructors never set Width, so it remains 200
		/// for them.
		/// </summary>
		private int _width		= 200;
		private int _order;
		private ColumnSortOrder _sortMode;

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}
		public string CustomField
		{
			get { return _customField; }
			set { _customField = value; }
		}
		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}
		public int Order
		{
			get { return _order; }
			set { _order = value; }
		}
		public ColumnSortOrder SortMode
		{
			get { return _sortMode; }
			set { _sortMode = value; }
		}

		public LookupColumnAttribute(string Caption, ColumnSortOrder SortMode)
		{
			this.Caption = Caption;
			this.SortMode = SortMode;
		}
		public LookupColumnAttribute(string Caption, ColumnSortOrder SortMode, string CustomField, int Width, int Order)
		{
			this.Caption = Caption;
			this.SortMode = SortMode;
			this.CustomField = CustomField;
			this.Width = Width;
			this.Order = Order;
		}
		/// <summary>
		/// The argument order differs from the five-argument form: width comes before the sort
		/// order, and there is no custom field.
		/// </summary>
		public LookupColumnAttribute(string caption, int width, ColumnSortOrder columnSortOrder, int orderIndex)
		{
			this.Caption = caption;
			this.Width = width;
			this.SortMode = columnSortOrder;
			this.Order = orderIndex;
		}
		/// <summary>
		/// With only a caption, SortMode keeps the default value of its enum type and CustomField
		/// stays null.
		/// </summary>
		public LookupColumnAttribute(string Caption)
		{
			this.Caption = Caption;
		}
	}
} // namespace Expand.Attributes.Data
