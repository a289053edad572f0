// Stand-in for the pendant's host framework (UI controls): number pad and tool bar as plain
// Windows Forms controls. Written from the calibration application's call sites only; it is not
// the pendant's own code.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Controls
{
    /// <summary>
    /// A number pad for a text box (Target). It sits at the bottom right of its parent, above the
    /// command bar; OK and Cancel raise Closed.
    /// </summary>
    public class TpsCtrlNumPadWrapper : UserControl
    {
        private const int CommandBarHeight = 40;
        private const int KeyWidth = 64;
        private const int KeyHeight = 50;

        private readonly Button _signKey;
        private TextBoxBase _target;
        private DialogResult _dialogResult = DialogResult.None;
        private Control _watchedParent;

        public event EventHandler Closed;

        public TpsCtrlNumPadWrapper()
        {
            Size = new Size(3 * KeyWidth + 8, 5 * KeyHeight + 10);
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = Color.FromArgb(214, 214, 206);

            string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", "-" };
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                Button b = NewKey(key, i % 3, i / 3);
                b.Click += delegate { TypeKey(key); };
                if (key == "-")
                {
                    _signKey = b;
                }
            }
            NewKey("<-", 0, 4).Click += delegate { Backspace(); };
            NewKey("OK", 1, 4).Click += delegate { Close(DialogResult.OK); };
            NewKey("Cancel", 2, 4).Click += delegate { Close(DialogResult.Cancel); };
        }

        /// <summary>The text box the keys write into.</summary>
        public TextBoxBase Target
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>The target as an editable box (SelectAll, Focus).</summary>
        public TextBoxBase TargetWrapper
        {
            get { return _target; }
        }

        /// <summary>OK or Cancel, whichever closed the pad last.</summary>
        public DialogResult DialogResult
        {
            get { return _dialogResult; }
        }

        /// <summary>Whether the '-' key is offered.</summary>
        public bool EnableSign
        {
            set { _signKey.Enabled = value; }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (_watchedParent != null)
            {
                _watchedParent.Resize -= new EventHandler(Parent_Resize);
            }
            _watchedParent = Parent;
            if (_watchedParent != null)
            {
                _watchedParent.Resize += new EventHandler(Parent_Resize);
                Place();
            }
        }

        private void Parent_Resize(object sender, EventArgs e)
        {
            Place();
        }

        private void Place()
        {
            Size area = Parent.ClientSize;
            Location = new Point(area.Width - Width - 2, area.Height - CommandBarHeight - Height - 2);
        }

        private Button NewKey(string text, int column, int row)
        {
            Button b = new Button();
            b.Text = text;
            b.TabStop = false;
            b.BackColor = SystemColors.Control;
            b.SetBounds(4 + column * KeyWidth, 4 + row * KeyHeight, KeyWidth - 4, KeyHeight - 4);
            Controls.Add(b);
            return b;
        }

        private void TypeKey(string text)
        {
            if (_target == null)
            {
                return;
            }
            _target.SelectedText = text;
            RefocusTarget();
        }

        private void Backspace()
        {
            if (_target == null)
            {
                return;
            }
            if (_target.SelectionLength == 0 && _target.SelectionStart > 0)
            {
                _target.Select(_target.SelectionStart - 1, 1);
            }
            _target.SelectedText = string.Empty;
            RefocusTarget();
        }

        private void RefocusTarget()
        {
            if (_target.CanFocus && !_target.Focused)
            {
                _target.Focus();
            }
        }

        private void Close(DialogResult result)
        {
            _dialogResult = result;
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A column of large buttons of which one is the selected one.</summary>
    public class TpsCtrlToolBar : FlowLayoutPanel
    {
        private readonly ButtonCollection _buttons;
        private TpsCtrlToolBarButton _selectedItem;

        /// <summary>Raised with the clicked button as sender, after it became the selected one.</summary>
        public event EventHandler ItemSelected;

        public TpsCtrlToolBar()
        {
            _buttons = new ButtonCollection(this);
            BackColor = Color.White;
        }

        public ButtonCollection Buttons
        {
            get { return _buttons; }
        }

        /// <summary>The buttons keep their own height.</summary>
        public bool IntegralHeight
        {
            set { }
        }

        /// <summary>The buttons keep their own height.</summary>
        public int ItemHeight
        {
            set { }
        }

        public TpsCtrlToolBarButton SelectedItem
        {
            set
            {
                if (_selectedItem != null)
                {
                    _selectedItem.IsSelected = false;
                }
                _selectedItem = value;
                if (_selectedItem != null)
                {
                    _selectedItem.IsSelected = true;
                }
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            SelectedItem = (TpsCtrlToolBarButton)sender;
            if (ItemSelected != null)
            {
                ItemSelected(sender, EventArgs.Empty);
            }
        }

        /// <summary>The tool bar's buttons.</summary>
        public class ButtonCollection
        {
            private readonly TpsCtrlToolBar _owner;

            internal ButtonCollection(TpsCtrlToolBar owner)
            {
                _owner = owner;
            }

            public void Add(TpsCtrlToolBarButton button)
            {
                button.Margin = Padding.Empty;
                button.Click += new EventHandler(_owner.Button_Click);
                _owner.Controls.Add(button);
            }
        }
    }

    /// <summary>A tool bar button: text under its image, a green strip while Valid, a frame while selected.</summary>
    public class TpsCtrlToolBarButton : Button
    {
        private bool _valid;
        private bool _isSelected;

        public TpsCtrlToolBarButton()
        {
            TextAlign = ContentAlignment.BottomCenter;
            BackgroundImageLayout = ImageLayout.Center;
            TabStop = false;
        }

        public bool Valid
        {
            get { return _valid; }
            set
            {
                _valid = value;
                Invalidate();
            }
        }

        internal bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_valid)
            {
                using (Brush b = new SolidBrush(Color.LimeGreen))
                {
                    e.Graphics.FillRectangle(b, 3, 3, Width - 6, 6);
                }
            }
            if (_isSelected)
            {
                using (Pen p = new Pen(Color.RoyalBlue, 3))
                {
                    e.Graphics.DrawRectangle(p, 1, 1, Width - 3, Height - 3);
                }
            }
        }
    }
}
