/*
 * A search keyword: a name plus an IsFirst flag that raises PropertyChanged on every set, even
 * when the value does not change. Equality and hash codes use Name alone, so two keywords with the
 * same name are equal whatever their flags, and ToString returns the name.
 */
using System.ComponentModel;

namespace Galvitix.Core.Search
{
    public class Keyword : INotifyPropertyChanged
    {
        private bool m_isFirst = false;

        public string Name { get; set; }
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsFirst
        {
            get
            {
                return m_isFirst;
            }
            set
            {
                m_isFirst = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsFirst"));
                }
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            Keyword keyword = obj as Keyword;
            if(keyword == null)
            {
                return false;
            }
            // The comparison is ordinal and case-sensitive. A null Name on either side throws, and
            // GetHashCode throws for a null Name too.
            return keyword.Name.Equals(this.Name);
        }
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }
        public override string ToString()
        {
            return this.Name;
        }
    }
}
