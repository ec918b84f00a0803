/*
 * Maps a four-way radio-button group to a StockxpertSearchOptions value and back. The
 * SearchOptions getter builds a fresh options object from the checked button. The setter checks
 * the one button that matches the incoming options.
 */
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Stockxpert;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
  internal partial class StockxpertSearchOptionsControl
  {
    public StockxpertSearchOptionsControl()
    {
      InitializeComponent();
    }

    public override ProviderSearchOptions SearchOptions
    {
      get
      {
        return new StockxpertSearchOptions { Type = Type };
      }
      set
      {
        // A null value, or options of another provider type, falls back to default
        // StockxpertSearchOptions rather than failing.
        var options = value as StockxpertSearchOptions ?? new StockxpertSearchOptions();
        Type = options.Type;
      }
    }

    StockxpertType Type
    {
      get
      {
        if (rdbAny.IsChecked.Value) return StockxpertType.Any;
        if (rdbPhotos.IsChecked.Value) return StockxpertType.Photos;
        if (rdbGraphics.IsChecked.Value) return StockxpertType.Graphics;
        if (rdbVectors.IsChecked.Value) return StockxpertType.Vectors;
        // Reached when no button is checked, so an empty selection reads as Any.
        return StockxpertType.Any;
      }
      set
      {
        // All four buttons are cleared first so at most one ends up checked; a value outside the
        // four cases leaves none checked, which the getter then reads as Any.
        rdbAny.IsChecked = false;
        rdbPhotos.IsChecked = false;
        rdbGraphics.IsChecked = false;
        rdbVectors.IsChecked = false;

        switch (value)
        {
          case StockxpertType.Any:
            rdbAny.IsChecked = true;
            break;
          case StockxpertType.Photos:
            rdbPhotos.IsChecked = true;
            break;
          case StockxpertType.Graphics:
            rdbGraphics.IsChecked = true;
            break;
          case StockxpertType.Vectors:
            rdbVectors.IsChecked = true;
            break;
        }
      }
    }
  }
}
