/*
 * Holds one message for display in a list. Setting Unread or FontProp raises PropertyChanged
 * through ModelBase, so a bound row updates when its read state or font changes. Changes to Id,
 * Subject, Message and Time raise no event.
 */
using Utility.Model;

namespace UIUtility.Models
{
    /// <summary>
    /// A mailbox message as the message list shows it; FontProp is the font weight of its row.
    /// </summary>
    public class MessageFormatModel : ModelBase
    {
        private int unread;
        private string fontProp;

        public MessageFormatModel()
        {
        }

        /// <summary>
        /// Unread is set through its property, so OnPropertyChanged already runs once during
        /// construction. FontProp stays null until something sets it.
        /// </summary>
        public MessageFormatModel(long id, string subject, string message, string time, int unread)
        {
            this.Id = id;
            this.Subject = subject;
            this.Message = message;
            this.Time = time;
            this.Unread = unread;
        }

        public long Id { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public string Time { get; set; }

        public int Unread
        {
            get { return unread; }
            set
            {
                unread = value;
                OnPropertyChanged(nameof(Unread));
            }
        }

        public string FontProp
        {
            get { return fontProp; }
            set
            {
                fontProp = value;
                OnPropertyChanged(nameof(FontProp));
            }
        }

        /// <summary>
        /// SubjectProp and MessageProp are read-only mirrors of Subject and Message, and they raise
        /// no change event of their own.
        /// </summary>
        public string SubjectProp
        {
            get { return Subject; }
        }

        public string MessageProp
        {
            get { return Message; }
        }

        public virtual bool isSelected { get; set; }
    }
}
