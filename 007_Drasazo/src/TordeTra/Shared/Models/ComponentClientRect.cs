/*
 * Holds a component's position and size as both X/Y/Width/Height and Top/Right/Bottom/Left, with
 * nothing keeping them in sync.
 */
namespace TordeTra.Shared.Models
{
    public class ComponentClientRect
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double Left { get; set; }
    }
}
