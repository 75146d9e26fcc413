/*
 * Note categories. Invalid is 0 and is the default value. Members are not listed in numeric order:
 * Loan is 1.
 */
namespace Expand.Data
{
    public enum NoteType
    {
        Invalid = 0,

        Service = 3,
        Client = 4,
        Sale = 5,
        User = 6,
        Feedback = 99,
        Loan = 1,
        Dealer = 10,
        DevItem = 11,
        Supplier = 12,
        Project = 13,
        Task = 14
    }
}
