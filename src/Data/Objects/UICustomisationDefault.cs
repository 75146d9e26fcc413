/*
 * Records that a user has picked a UICustomisation as their default. It links the two through the
 * User-UICustomisationDefaults and UICustomisation-UICustomisationDefaults associations and
 * exposes the layout's Title for display and queries.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
namespace Expand.Data.Objects
{
	[PersistentAttribute("tblUICustomisationDefault")]
	[DenySuperUserCriteriaOverride]
	[AuditExcludeClass]
	public class UICustomisationDefault : BaseObjectWithID
	{
		private UICustomisation fUICustomisation;
		private User fUser;
		public UICustomisationDefault(UnitOfWork uow) : base(uow)
		{
		}

		[AssociationAttribute("User-UICustomisationDefaults")]
		public User User
		{
			get
			{
				return fUser;
			}
			set
			{
				SetPropertyValue(nameof(User), ref fUser, value);
			}
		}
		public override string ToString()
		{
			return this.UICustomisation?.Title;
		}

		/// <summary>
		/// The alias lets queries use the layout title. In memory it is null when no layout is
		/// linked.
		/// </summary>
		[PersistentAlias("UICustomisation.Title")]
		public string Title
		{
			get
			{
				return this.UICustomisation?.Title;
			}
		}
		[AssociationAttribute("UICustomisation-UICustomisationDefaults")]
		public UICustomisation UICustomisation
		{
			get
			{
				return fUICustomisation;
			}
			set
			{
				SetPropertyValue(nameof(UICustomisation), ref fUICustomisation, value);
				// Signals a change to Title as well, since it comes from the new layout. This
				// happens only when IsReady() is true.
				if (IsReady())
				{
					OnChanged(nameof(Title));
				}
			}
		}
	}
}
