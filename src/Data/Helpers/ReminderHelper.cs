/*
 * Supplies the fixed set of Note property paths for a reminder listing. It covers the note's
 * identity, title, link and text fields, plus the author's name with the dealer's trading name,
 * state and suburb. It also covers the reminder's action, recipient and due date, the IDs of
 * linked client, job, dealer, sale, user, supplier and project records, and the overdue day count.
 */
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using Expand.Data.Objects;

namespace Expand.Data.Helpers
{
    public class ReminderHelper
    {
        public static IEnumerable<OperandProperty> GetViewProperties()
        {
            // Each call builds a new array of 23 operands. Entries such as NoteBy.Dealer.State
            // name a property reached through the NoteBy and Dealer references, not a member of
            // Note itself.
            return new OperandProperty[]{Note.Fields.ID,
                Note.Fields.NoteTitle,
                Note.Fields.LinkID,
                Note.Fields.LinkType,
                Note.Fields.NoteBy.Fullname,
                Note.Fields.NoteBy.Dealer.TradingName,
                Note.Fields.NoteBy.Dealer.State,
                Note.Fields.NoteBy.Dealer.Suburb,
                Note.Fields.CreatedOn,
                Note.Fields.Notes,
                Note.Fields.ReminderAction,
                Note.Fields.ReminderFor.Fullname,
                Note.Fields.ReminderFor.ID,
                Note.Fields.ReminderDue,
                Note.Fields.Client.ID,
                Note.Fields.Job.ID,
                Note.Fields.Dealer.ID,
                Note.Fields.Sale.ID,
                Note.Fields.Job.Sale.ID,
                Note.Fields.User.ID,
                Note.Fields.Supplier.ID,
                Note.Fields.OverdueDays,
                Note.Fields.Project.ID
                };
        }
    }
}
