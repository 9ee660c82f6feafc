/*
 * Gives photo view models a highlight flag and picks their bounding rectangle brush from it:
 * translucent white when highlighted, translucent black otherwise. Setting the flag announces both
 * itself and the brush property, so bindings to the brush refresh even though the brush has no
 * setter of its own.
 */
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.DomainModel;
using System.Windows.Media;
namespace FolderBrowser
{
    public abstract class HighlightableItem : PhotoViewModelBase
    {
        protected HighlightableItem()
        {
        }
        /// <summary>
        /// Both brushes are static, so every item returns the same two instances; alpha values of
        /// 180 and 200 out of 255 keep them partly transparent.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        public static readonly Brush ShadowBrush = new SolidColorBrush(Color.FromArgb(180, 0, 0, 0));
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        public static readonly Brush HighlightBrush = new SolidColorBrush(Color.FromArgb(200, 255, 255, 255));
        private bool _isHighlighted;
        public bool IsHighlighted
        {
            get => _isHighlighted;
            set
            {
                _isHighlighted = value;
                OnPropertyChanged(nameof(IsHighlighted));
                OnPropertyChanged(nameof(BoundingRectangleBrush));
            }
        }
        /// <summary>
        /// Depends on IsHighlighted, so its change is announced along with IsHighlighted.
        /// </summary>
        public Brush BoundingRectangleBrush
        {
            get
            {
                if (IsHighlighted) return HighlightBrush;
                return ShadowBrush;

            }
        }
    }
}
