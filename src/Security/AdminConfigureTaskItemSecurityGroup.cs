/*
 * Declares the TaskItem permissions under configuration access: TaskTemplate and TaskType, both
 * created in LegacyInitItems. They are exposed by plain get/set properties that stay null until
 * that call. CodePrefix and DisplayName both return TaskItem.
 */
namespace Expand.Security 
{
    public class AdminConfigureTaskItemSecurityGroup:SecurityGroupBase 
    {
        #region fields 
        private	SecurityItem _taskTemplate;    
        private	SecurityItem _taskType;    
        #endregion
        internal override void LegacyInitItems()
        {
            InitItem(ref _taskTemplate, "TaskTemplate", "Task Templates");
            InitItem(ref _taskType, "TaskType", "Task Types");
        }
        #region properties 
        public SecurityItem TaskType 
        {
            get { return _taskType; }
            set { _taskType = value; }
        }
        public SecurityItem TaskTemplate 
        {
            get { return _taskTemplate; }
            set { _taskTemplate = value; }
        }
        #endregion 
        public override string CodePrefix() 
		{ 
			return "TaskItem";
		}
		public override string DisplayName() 
		{ 
			return "TaskItem";
		}
    }
}
