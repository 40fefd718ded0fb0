/*
 * Legend holds a visibility flag and a layout rectangle. Assigning Visible raises OnVisibleChanged
 * with null sender and arguments, even when the value is unchanged.
 */
using System;
using System.Drawing;

namespace GLChart
{
    public class Legend
    {        
        bool _visible;
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                if(OnVisibleChanged!=null) OnVisibleChanged(null, null);
            }
        }
        internal event EventHandler OnVisibleChanged;
        internal RectangleF rect;

        public Legend()
        {
            _visible = true;
        }
    }
}
