/*
 * Persists one version of the dealer P2P terms in tblDealerP2PTerms: its version number, HTML
 * text, change notes, an optional superceded date and the dealers who agreed to it. The HTML body
 * is a delayed property that is loaded from the database only when read. The nested FieldsClass
 * supplies the property names used for that loading and for criteria.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
	[Persistent("tblDealerP2PTerms")]
	public class DealerP2PTerms : BaseObjectWithID
	{
		string fChangeNotes;
		DateTime? fSupercededOn;
		string fTermsHtml;
		float fTermVersion;
		public DealerP2PTerms(UnitOfWork session)
			: base(session)
		{
		}

		public float TermVersion
		{
			get
			{
				return fTermVersion;
			}
			set
			{
				SetPropertyValue<float>(nameof(TermVersion), ref fTermVersion, value);
			}
		}

		public override string ToString()
		{
			// Formats the version with the current culture's number format and one decimal. Under
			// an English culture, 2 becomes "2.0" and 1234.5 becomes "1,234.5".
			return TermVersion.ToString("n1");
		}

		/// <summary>
		/// Delayed loading keeps the unlimited-size HTML out of the row fetched with the object; it
		/// is read on first access through GetDelayedPropertyValue.
		/// </summary>
		[DelayedAttribute, SizeAttribute(SizeAttribute.Unlimited)]
		public string TermsHtml
		{
			get
			{
				return GetDelayedPropertyValue<string>(Fields.TermsHtml);
			}
			set
			{
				SetDelayedPropertyValue(Fields.TermsHtml, value);
			}
		}
		/// <summary>
		/// Dealers linked to these terms through the DealerP2PTerm association.
		/// </summary>
		[Association("DealerP2PTerm")]
		public XPCollection<Dealer> DealersAgreed
		{
			get
			{
				return GetCollection<Dealer>(nameof(DealersAgreed));
			}
		}

		public DateTime? SupercededOn
		{
			get
			{
				return fSupercededOn;
			}
			set
			{
				SetPropertyValue<DateTime?>(nameof(SupercededOn), ref fSupercededOn, value);
			}
		}[Size(SizeAttribute.Unlimited)]
		public string ChangeNotes
		{
			get
			{
				return fChangeNotes;
			}
			set
			{
				SetPropertyValue<string>(nameof(ChangeNotes), ref fChangeNotes, value);
			}
		}

		static FieldsClass fFields;
		public static new FieldsClass Fields => fFields ?? (fFields = new FieldsClass());

		public new class FieldsClass : BaseObjectWithID.FieldsClass
		{
			public FieldsClass()
			{
			}

			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}
			public const string TermVersionFieldName = "TermVersion";
			public OperandProperty TermVersion => new OperandProperty(GetNestedName(TermVersionFieldName));
			public const string TermsHtmlFieldName = "TermsHtml";
			public OperandProperty TermsHtml => new OperandProperty(GetNestedName(TermsHtmlFieldName));
			public const string SupercededOnFieldName = "SupercededOn";
			public OperandProperty SupercededOn => new OperandProperty(GetNestedName(SupercededOnFieldName));
			public const string ChangeNotesFieldName = "ChangeNotes";
			public OperandProperty ChangeNotes => new OperandProperty(GetNestedName(ChangeNotesFieldName));
		}
	}
}
