/*
 * Static extension methods over DevExpress XPO criteria and sessions, plus the program's security
 * system. The criteria helpers build sort properties, view properties and filter operators, and
 * AppendWhere turns a CriteriaOperator into a LINQ Where on any IQueryable. GetProductMatchScore
 * ranks how well a rate row fits a product, using the private GetScore helper. The session helpers
 * move objects between units of work. The security helpers reduce permission checks to calls on
 * SecuritySystem, where a value above zero means allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.ODataLinq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Security;

namespace Expand.Extensions
{
/// <summary>
/// Enable to create an Expression object easier.
/// </summary>
public static class DataExtensions
{
	/// <summary>
	/// The operator may be any criteria expression, not only a property; the direction defaults to
	/// ascending.
	/// </summary>
	public static SortProperty ToSortProperty(this CriteriaOperator prop, SortingDirection sort = SortingDirection.Ascending)
	{
		return new SortProperty(prop, sort);
	}

	/// <summary>
	/// A plain OperandProperty names the view property by its property name; any other expression
	/// is named by its ToString text.
	/// </summary>
	public static ViewProperty ToViewProperty(this CriteriaOperator prop, SortDirection sort = SortDirection.None, bool group = false)
	{
		var op = prop as OperandProperty;
		if(op != null)
			return new ViewProperty(op.PropertyName, sort, prop, group, true);

		return new ViewProperty(prop.ToString(), sort, prop, group, true);
	}

	/// <summary>
	/// Uses the given name whatever kind of criteria prop is.
	/// </summary>
	public static ViewProperty ToViewProperty(this CriteriaOperator prop, string name, SortDirection sort = SortDirection.None, bool group = false)
	{
		return new ViewProperty(name, sort, prop, group, true);
	}

	/// <summary>
	/// A null criteria returns the source unchanged. Otherwise the criteria is converted against a
	/// parameter, quoted as a lambda and wrapped in a Queryable.Where call, so the query provider
	/// receives an ordinary Where expression.
	/// </summary>
	public static IQueryable<T> AppendWhere<T>(this IQueryable<T> src, CriteriaOperator op)
	{
		if(op == null)
			return src;

		var converter = new CriteriaToExpressionConverter();
		// The parameter and the Where type argument both use src.ElementType, so they agree with
		// the element type of src.Expression.
		var param = Expression.Parameter(src.ElementType, "");
		var where = Expression.Quote(Expression.Lambda(converter.Convert(param, op), param));
		var whereCallExpression = Expression.Call(
				typeof(Queryable),
				"Where",
				new[] {src.ElementType},
				src.Expression, where);

		return src.Provider.CreateQuery<T>(whereCallExpression);
	}

	/// <summary>
	/// Higher means a better fit. Example: rate group "A" against product "a " gives 10. Rate
	/// category 5 against product category 5 gives -20+40. Rate Group "AB" against product "ABC"
	/// gives 4. With empty Data1-5 on the rate, the total is 34.
	/// </summary>
	public static int GetProductMatchScore(this IVendorServiceProductInfo rateInfo, IVendorServiceProductInfo productInfo)
	{
		const int commissionRateGroupMatchScore = 10;

		var score = 0;
		// Case and surrounding spaces are ignored, and null on either side counts as empty, so two
		// blank groups also match for 10; a null product is treated as having a blank group.
		if ((rateInfo.CommissionRateGroup?.ToLower().Trim() ?? "") == (productInfo?.CommissionRateGroup?.ToLower().Trim() ?? ""))
			score += commissionRateGroupMatchScore;

		// A rate with no commission group gets one extra point on top of any match.
		if(string.IsNullOrEmpty(rateInfo.CommissionRateGroup?.ToLower().Trim() ?? ""))
			score++;

		if(productInfo == null)
			return score;

		// A rate tied to a sale category starts 20 down and gains 40 only on an exact category
		// match, so against a product with no category or another category it stays at -20.
		if(rateInfo.SaleCategoryId.HasValue)
		{
			score -= 20;
			if(productInfo.SaleCategoryId.HasValue)
			{
				if(rateInfo.SaleCategoryId == productInfo.SaleCategoryId)
					score += 40;
			}
		}
		// Group counts double: rate "AB" against product "ABC" gives -2*2 + 2*2*2 = 4.
		score += productInfo.Group.GetScore(rateInfo.Group, 2);
		score += productInfo.Data1.GetScore(rateInfo.Data1, 1);
		score += productInfo.Data2.GetScore(rateInfo.Data2, 1);
		score += productInfo.Data3.GetScore(rateInfo.Data3, 1);
		score += productInfo.Data4.GetScore(rateInfo.Data4, 1);
		score += productInfo.Data5.GetScore(rateInfo.Data5, 1);
		return score;
	}

	/// <summary>
	/// Attempts to insert the object into 
	/// the current session. If the object comes from
	/// another session, it will be either:
	/// *) retrieved from the cache if there.
	/// *) retrieved from the database and cached.
	/// </summary>
	public static T GetObjectForThisSession<T> (this UnitOfWork currentSession, T obj)
		where T 	: BaseObject
	{
		if (obj == null)
			return null;

		if (obj.Session == currentSession)
			return obj;

		// Looks the object up by its runtime type and GetID key in this unit of work, so the
		// instance returned belongs to currentSession.
		return (T)currentSession.GetObjectByKey(obj.GetType(), obj.GetID());
	}

	/// <summary>
	/// Returns 0 when either string is empty. Otherwise it starts at -score times the whole
	/// pattern's length and adds twice that for each ';'-separated alternative the value starts
	/// with, ignoring case. Example: pattern "A;B" (length 3), value "Bx", score 1 gives -3 + 6 =
	/// 3, and -3 with no prefix match. An empty alternative, as in "A;", matches any value.
	/// </summary>
	private static int GetScore(this string toBeSearched, string searchPattern, int score)
	{
		var retVal = 0;
		if(!String.IsNullOrEmpty(searchPattern) && !string.IsNullOrEmpty(toBeSearched))
		{
			retVal -= score*(searchPattern.Length);
			foreach(var item in searchPattern.Split(';'))
			{
				if(toBeSearched.ToLower().StartsWith(item.ToLower()))
					retVal += score*(searchPattern.Length)*2;
			}
		}
		return retVal;
	}

	/// <summary>
	/// Inclusive tolerance: for a Value of 10 with plusMinus 0.5, expected values from 9.5 to 10.5
	/// pass. A negative plusMinus leaves no value passing.
	/// </summary>
	public static bool EqualsPlusMinus(this decimal Value, decimal expectedValue, decimal plusMinus)
	{
		return expectedValue >= Value - plusMinus && expectedValue <= Value + plusMinus;
	}
	/// <summary>
	/// Gives null when the session is not a UnitOfWork; the as-cast does not throw.
	/// </summary>
	public static UnitOfWork ToUOW(this Session Item)
	{
		return Item as UnitOfWork;
	}
	/// <summary>
	/// The direct cast to T throws InvalidCastException if the provider's runtime type is not T.
	/// </summary>
	public static SessionCachedObject<T> CreateSessionCacheObject<T>(this DevExpress.Xpo.Helpers.ISessionProvider Item) where T : DevExpress.Xpo.Helpers.ISessionProvider
	{
		return new SessionCachedObject<T>((T)Item);
	}
	#region XPO HELPERS
	/// <summary>
	/// Resolves a dotted path one segment at a time, recursing into each member's ReferenceType,
	/// after stripping "!Key" and then any "!" from the segment. Any exception during the walk,
	/// such as from a non-reference segment before the last, yields null. field itself must not be
	/// null, because it is split before the try.
	/// </summary>
	public static DevExpress.Xpo.Metadata.XPMemberInfo FindMemberEx(this DevExpress.Xpo.Metadata.XPClassInfo ci,
		string field)
	{
		var f = field.Split('.');
		try
		{
			var mi = ci.GetMember(f[0].Replace("!Key", "").Replace("!", ""));
			if (f.Length == 1) return mi;
			var flds = f.ToList();
			flds.RemoveAt(0);
			return mi.ReferenceType.FindMemberEx(string.Join(".", flds.ToArray()));
		}
		catch
		{
			return null;
		}
	}
	/// <summary>
	/// Same body as FindMemberEx, and its deeper segments are resolved by FindMemberEx, so both
	/// return the same member for the same path.
	/// </summary>
	public static DevExpress.Xpo.Metadata.XPMemberInfo FindPrimaryMemberEx(this DevExpress.Xpo.Metadata.XPClassInfo ci,
		string field)
	{
		var f = field.Split('.');
		try
		{
			var mi = ci.GetMember(f[0].Replace("!Key", "").Replace("!", ""));
			if (f.Length == 1) return mi;
			var flds = f.ToList();
			flds.RemoveAt(0);
			return mi.ReferenceType.FindMemberEx(string.Join(".", flds.ToArray()));
		}
		catch
		{
			return null;
		}
	}
	#endregion
	#region Filtering helpers
	/// <summary>
	/// Builds (Property &amp; Flag) = Flag, which is true only when every bit of Flag is set; Flag
	/// 6 needs both bits 2 and 4, and Flag 0 matches every row.
	/// </summary>
	public static CriteriaOperator HasFlag(this OperandProperty Property, int Flag)
	{
		return new BinaryOperator(new BinaryOperator(Property, Flag, BinaryOperatorType.BitwiseAnd), Flag, BinaryOperatorType.Equal);
	}
	public static CriteriaOperator IsNullOrEmpty(this OperandProperty Property)
	{
		return new FunctionOperator(FunctionOperatorType.IsNullOrEmpty, Property);
	}
	/// <summary>
	/// Equality with an empty string value; unlike IsNullOrEmpty above, this is not a null test.
	/// </summary>
	public static CriteriaOperator IsEmpty(this OperandProperty Property)
	{
		return Property == "".ToOperandValue();
	}
	/// <summary>
	/// Wraps the text in an OperandValue and defers to the overload below, which emits a function
	/// named Like; the text is passed unchanged.
	/// </summary>
	public static CriteriaOperator Like(this OperandProperty Property, string value)
	{
		return Property.Like(new OperandValue(value));
	}
	public static CriteriaOperator LessThan(this OperandProperty Property, object value)
	{
		return new BinaryOperator(Property, new OperandValue(value), BinaryOperatorType.Less);
	}
	public static CriteriaOperator LessEqualThan(this OperandProperty Property, object value)
	{
		return new BinaryOperator(Property, new OperandValue(value), BinaryOperatorType.LessOrEqual);
	}
	public static CriteriaOperator GreaterThan(this OperandProperty Property, object value)
	{
		return new BinaryOperator(Property, new OperandValue(value), BinaryOperatorType.Greater);
	}
	public static CriteriaOperator GreaterEqualThan(this OperandProperty Property, object value)
	{
		return new BinaryOperator(Property, new OperandValue(value), BinaryOperatorType.GreaterOrEqual);
	}
	/// <summary>
	/// A substring test through the Contains function, unlike Contains below, which builds a
	/// ContainsOperator over a collection property with a sub-criteria.
	/// </summary>
	public static CriteriaOperator ContainsText(this OperandProperty Property, string value)
	{
		return new FunctionOperator(FunctionOperatorType.Contains, Property, value.ToOperandValue());
	}
	public static CriteriaOperator Contains(this OperandProperty Property, CriteriaOperator Criteria)
	{
		return new ContainsOperator(Property, Criteria);
	}
	/// <summary>
	/// Values is params, so a call with no arguments builds an InOperator with no operands.
	/// </summary>
	public static CriteriaOperator In(this OperandProperty Property, params OperandValue[] Values)
	{
		return new InOperator(Property, Values);
	}
	public static CriteriaOperator Like(this OperandProperty Property, OperandValue value)
	{
		return new FunctionOperator("Like", Property, value);
	}
	#endregion
	#region Security
	/// <summary>
	/// Negative user ids return null without consulting the security system; zero is still looked
	/// up.
	/// </summary>
	public static DateTime? DateValue(this SecurityItemDateValue Item, int UserId)
	{
		if (UserId < 0)
			return null;

		return SecuritySystem.GetRoleDateValue(Item.CodeKey, false, SecuritySystem.GetUserRoleIds(UserId));
	}
	/// <summary>
	/// A null user is denied and a super user is admitted outright; anyone else needs a security
	/// value above 0.
	/// </summary>
	public static bool Allowed(this SecurityItem Item, UserSecurityInfo User)
	{
		if (User == null)
			return false;

		if (User.IsSuperUser)
			return true;

		return Item.Value(User) > 0;
	}
	/// <summary>
	/// A missing, zero or negative id is denied before the super-user check; otherwise the rule is
	/// the same as the overload above.
	/// </summary>
	public static bool Allowed(this SecurityItem Item, int? UserId)
	{
		if (!UserId.HasValue)
			return false;
		if (UserId <= 0)
			return false;
		if (SecuritySystem.IsSuperUser(UserId))
			return true;

		if (Item.Value(UserId.Value) > 0)
			return true;
		return false;
	}
	public static bool IsViewable<T>(this User User, params int[] Ids)
	{
		return User.IsViewable(typeof(T), Ids);
	}
	/// <summary>
	/// Both IsViewable forms end in SecuritySystem.HasAccess with ReadOnly visibility; the generic
	/// form only supplies typeof(T). IsEditable below works the same way with Editable.
	/// </summary>
	public static bool IsViewable(this User User, Type dataType, params int[] Ids)
	{
		return SecuritySystem.HasAccess(SecuritySystem.GetInfo(User.ID, false), UserRoleObjectAccess.VisibilityEnum.ReadOnly, dataType, Ids);
	}
	public static bool IsEditable<T>(this User User, params int[] Ids) where T : BaseObject
	{
		return User.IsEditable(typeof(T), Ids);
	}
	public static bool IsEditable(this User User, Type dataType, params int[] Ids) 
	{
		return SecuritySystem.HasAccess(SecuritySystem.GetInfo(User.ID, false), UserRoleObjectAccess.VisibilityEnum.Editable, dataType, Ids);
	}
	/// <summary>
	/// Wraps each id the security system grants ReadOnly access to in an OperandValue, ready to be
	/// used as operands for In; the list is built at once.
	/// </summary>
	public static IEnumerable<OperandValue> GetViewableObjectIds<T>(this UserInfo User) where T : BaseObject
	{
		var retVal = new List<OperandValue>();
		foreach (var id in SecuritySystem.GetAccessIds<T>(SecuritySystem.GetInfo(User.ID, false), UserRoleObjectAccess.VisibilityEnum.ReadOnly))
			retVal.Add(new OperandValue(id));
		return retVal;
	}
	public static IEnumerable<OperandValue> GetEditableObjectIds<T>(this UserInfo User) where T : BaseObject
	{
		var retVal = new List<OperandValue>();
		foreach (var id in SecuritySystem.GetAccessIds<T>(SecuritySystem.GetInfo(User.ID, false), UserRoleObjectAccess.VisibilityEnum.Editable))
			retVal.Add(new OperandValue(id));
		return retVal;
	}
	/// <summary>
	/// Follows BaseRole links upward from the user's own role, so the list starts with that role's
	/// ID; a user without a role gives an empty list.
	/// </summary>
	public static IEnumerable<int> GetRoleMembership(this User User)
	{
		var retVal = new List<int>();
		var item = User.Role;
		while (item != null)
		{
			retVal.Add(item.ID);
			item = item.BaseRole;
		}
		return retVal;
	}
	/// <summary>
	/// Both Value overloads only pass the item's CodeKey to SecuritySystem.GetUserValue; Allowed
	/// treats any result above 0 as permission.
	/// </summary>
	public static int Value(this SecurityItem Item, int UserId)
	{
		return SecuritySystem.GetUserValue(Item.CodeKey, UserId);
	}
	public static int Value(this SecurityItem Item, UserSecurityInfo User)
	{
		return SecuritySystem.GetUserValue(Item.CodeKey, User);
	}
	#endregion
}
} // namespace Expand.Extensions
