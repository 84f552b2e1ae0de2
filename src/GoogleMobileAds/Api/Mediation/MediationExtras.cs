/*
 * Base for mediation extras: a string key-value map plus the Android and iOS builder class names.
 */
namespace GoogleMobileAds.Api.Mediation
{
    using System.Collections.Generic;

    public abstract class MediationExtras
    {
        public Dictionary<string, string> Extras { get; protected set; }
        public abstract string AndroidMediationExtraBuilderClassName { get; }
        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
