// Stand-in for the Rotativa.AspNetCore package (not served here): the page options that ViewAsPdf hands to wkhtmltopdf.
namespace Rotativa.AspNetCore.Options
{
    public enum Orientation
    {
        Landscape,
        Portrait
    }

    public enum Size
    {
        A3,
        A4,
        A5,
        Letter,
        Legal
    }

    // 여백(mm): 위, 오른쪽, 아래, 왼쪽
    public class Margins
    {
        public int? Top { get; set; }
        public int? Right { get; set; }
        public int? Bottom { get; set; }
        public int? Left { get; set; }

        public Margins(int top, int right, int bottom, int left)
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }
    }
}
