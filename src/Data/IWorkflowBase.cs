/*
 * Workflow items that supply a title, a body text and the list of users to notify.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IWorkflowBase
    {
        String GetTitle();
        String GetBody();
        List<User> GetUsersToNotify();
    }
}
