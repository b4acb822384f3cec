/*
 * Wraps one byte value with change notification for binding.
 */
using Livet;

namespace PeldeRel.Models
{
    public class m_numbers : NotificationObject
    {
        public m_numbers()
        {

        }
        private byte _value;
        public byte value
        {
            get { return _value; }
            set
            {
                // Equal assignments return early without raising PropertyChanged.
                if (_value == value)
                    return;

                _value = value;
                RaisePropertyChanged();
            }
        }

    }
}
