/*
 * Declares the User permissions under configuration access: Roles, Skill and SkillCategory,
 * created together in LegacyInitItems. The properties read and write the fields directly, so they
 * return null before that call unless a setter has assigned them. CodePrefix and DisplayName both
 * return User.
 */
namespace Expand.Security 
{
    public class AdminConfigureUserSecurityGroup:SecurityGroupBase 
    {
        #region fields 
        private SecurityItem _skill;    
        private SecurityItem _skillCategory;    
        private SecurityItem _roles;    
        #endregion
        internal override void LegacyInitItems()
        {
            InitItem(ref _roles, "Roles", "User Roles");
            InitItem(ref _skill, "Skill", "User Skills");
            InitItem(ref _skillCategory, "SkillCategory", "User Skill Categories");
        }
        #region properties 
        public SecurityItem Roles 
        {
            get { return _roles; }
            set { _roles = value; }
        }
        public SecurityItem SkillCategory 
        {
            get { return _skillCategory; }
            set { _skillCategory = value; }
        }
        public SecurityItem Skill 
        {
            get { return _skill; }
            set { _skill = value; }
        }
        #endregion 
        public override string CodePrefix() 
		{ 
			return "User";
		}
		public override string DisplayName() 
		{ 
			return "User";
		}
    }
}
