/*
 * Holds the map grid as rows of GridSquare lists. Replacing Canvas notifies bindings, but adding
 * to or changing the inner lists does not.
 */
using Prism.Mvvm;
using System.Collections.Generic;


namespace BrasaZa.WamMapper.Wpf.UIComponents
{
    public class QuasiCanvas : BindableBase
    {
        private List<List<GridSquare>> _canvas;

        public List<List<GridSquare>> Canvas
        {
            get => _canvas;

            set => SetProperty(ref _canvas, value);
        }


        public QuasiCanvas()
        {
            Canvas = new List<List<GridSquare>>();
        }
    }
}
