/*
 * Persists chat messages in tblChatMessage, each with its text, an unbounded recipient string and
 * a nullable delivery time from which the delivery status is derived.
 */
namespace Expand.Data.Objects
{
    using System;
    using DevExpress.Xpo;

    [Persistent("tblChatMessage")]
    public class ChatMessage : BaseObject
    {
        private int _iD;
        private string _message;
        private string _sentTo;
        /// <summary>
        /// Null until a delivery time is recorded; IsDelivered depends only on whether this has a
        /// value.
        /// </summary>
        private DateTime? _delivered;

        public ChatMessage(UnitOfWork session) : base(session) { }

        /// <summary>
        ///     Key of the object.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get
            {
                return _iD;
            }

            set
            {
                SetPropertyValue(nameof(global::Expand.Data.Objects.ChatMessage.ID), ref _iD, value);
            }
        }

        [Size(SizeAttribute.Unlimited)]
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                SetPropertyValue(nameof(global::Expand.Data.Objects.ChatMessage.Message), ref _message, value);
            }
        }

        [Size(SizeAttribute.Unlimited)]
        public string SentTo
        {
            get
            {
                return _sentTo;
            }

            set
            {
                SetPropertyValue(nameof(global::Expand.Data.Objects.ChatMessage.SentTo), ref _sentTo, value);
            }
        }

        public DateTime? Delivered
        {
            get
            {
                return _delivered;
            }

            set
            {
                SetPropertyValue(nameof(global::Expand.Data.Objects.ChatMessage.Delivered), ref _delivered, value);
            }
        }

        /// <summary>
        /// The alias lets XPO evaluate IsDelivered inside database criteria, while the getter runs
        /// the same test in memory. The two must stay equivalent: Delivered null gives false both
        /// ways.
        /// </summary>
        [PersistentAlias("Not IsNull(Delivered)")]
        public bool IsDelivered
        {
            get
            {
                return Delivered.HasValue;
            }
        }
    }
}
