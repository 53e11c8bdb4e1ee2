/*
 * Groups what the view shows for one tag type: its label, its grid of squares, and the running
 * maximum read counts that the manager uses to scale heat-map colors.
 */
using BrasaZa.WamMapper.Wpf.UIComponents;
using Prism.Mvvm;

namespace BrasaZa.WamMapper.Wpf
{
    public class UIComponentCollection : BindableBase
    {
        public int MaxTotalTagReads;
        public int MaxHorizontalTagReads;
        public int MaxVerticalTagReads;

        public TagType TagType { get; set; }

        public DynamicLabel DynamicLabel { get; set; }

        public QuasiCanvas QuasiCanvas { get; set; }

        public UIComponentCollection(TagType tagType)
        {
            TagType = tagType;
            DynamicLabel = new DynamicLabel();
            QuasiCanvas = new QuasiCanvas();
        }
    }
}
