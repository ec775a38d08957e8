/*
 * Plain data holder: public float, int and string fields with no methods or validation, so callers
 * set and read each field directly.
 */
using AppKit;
using Foundation;
using Newtonsoft.Json.Linq;

namespace DravoTia
{
    public class migrateManCl
    {
        public float perGbPrice;
        public float discUpto5k;
        public float disc5kPlus;
        public float setupFeesUpto5K;
        public float setupFees5kPlus;
        public int videoPercentage;

        public float photoSizeInMB;
        public float videoSizeInMB;
        public string migrateManPaymentUrlAbs;

    }
}
