// Stand-in for Microsoft.VisualBasic.PowerPacks (not served by any registry here): a ShapeContainer control that
// paints the line shapes it holds, as DalveRex's designer uses it for the divider under the IP field.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public abstract class Shape
    {
        public string Name { get; set; }

        public ShapeContainer Parent { get; internal set; }

        internal abstract void Draw(Graphics g);
    }

    public class LineShape : Shape
    {
        public int X1 { get; set; }

        public int X2 { get; set; }

        public int Y1 { get; set; }

        public int Y2 { get; set; }

        public Color BorderColor { get; set; } = SystemColors.WindowText;

        internal override void Draw(Graphics g)
        {
            using (Pen pen = new Pen(BorderColor))
            {
                g.DrawLine(pen, X1, Y1, X2, Y2);
            }
        }
    }

    public class ShapeCollection : List<Shape>
    {
        private readonly ShapeContainer owner;

        internal ShapeCollection(ShapeContainer owner)
        {
            this.owner = owner;
        }

        public new void AddRange(IEnumerable<Shape> shapes)
        {
            foreach (Shape shape in shapes)
            {
                shape.Parent = owner;
                Add(shape);
            }
            owner.Invalidate();
        }
    }

    public class ShapeContainer : UserControl
    {
        public ShapeContainer()
        {
            Shapes = new ShapeCollection(this);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Dock = DockStyle.Fill;
        }

        public ShapeCollection Shapes { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Shape shape in Shapes)
            {
                shape.Draw(e.Graphics);
            }
        }
    }
}
