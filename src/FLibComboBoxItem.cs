using System;

namespace FuncLib
{
    /// <summary>
    /// ComboBox library of FuncLib Lib.
    /// </summary>
    class FLibComboBoxItem
    {
        #region Members

        /// <summary>
        /// Display member of ComboBoxItemText.
        /// </summary>
        private string m_text;

        /// <summary>
        /// Value member of Tag.
        /// </summary>
        private object _tag;

        #endregion

        #region Properties

        /// <summary>
        /// Display member of ComboBoxItemText.
        /// </summary>
        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                m_text = value;
            }
        }

        /// <summary>
        /// Value member of Tag.
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        #endregion

        #region Creator

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="Text">String that needs to be returned when this object is referenced.</param>
        /// <param name="Tag">Tag object that will be attached to this object.</param>
        public FLibComboBoxItem(string Text, object Tag)
        {
            // Text and Tag are stored as given. Tag is kept by reference and may be null.
            m_text = Text;
            this.Tag = Tag;
        }

        #endregion

        #region OverridenMethods

        /// <summary>
        /// Returns a string that represents a text value of the ComboBox item.
        /// </summary>
        public override string ToString()
        {
            // A list control that shows items through ToString displays Text here. A null Text
            // yields null.
            return m_text;
        }

        #endregion
    }
}
