/*
 * Plain data holder for one iStock result. RatingsAverage stays a string while the other numeric
 * values are ints, so nothing is parsed or checked here.
 */
namespace Galvitix.Core.Providers.iStock.Impl
{
    class iStockPhoto
    {
        public int      FileID        { get; set; }
        public string   ImgSRC        { get; set; }
        public string   RatingsAverage{ get; set; }
        public int      RatingsNumber { get; set; }
        public int      ShowThumb     { get; set; }
        public int      DimX          { get; set; }
        public int      DimY          { get; set; }
        public string   AFT           { get; set; }
        public string   Title         { get; set; }
        public string   Descr         { get; set; }

        public int      Aspect        { get; set; }     
        public int      VidHt         { get; set; }
    }
}
