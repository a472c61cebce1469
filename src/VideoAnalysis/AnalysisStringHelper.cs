/*
 * Keeps a static map from AnalysisDescription values to localized text read through
 * ResourceService. The static constructor registers this assembly's string resources, fills the
 * map and subscribes to LanguageChanged, whose handler empties and refills it so later GetString
 * calls return text in the new language. The map is a public mutable field, so entries any caller
 * adds or removes change what GetString returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ICSharpCode.Core;

namespace VideoAnalysis
{
    public class AnalysisStringHelper
    {
        /// <summary>
        /// Registration comes before InitDescription so its lookups can draw on this assembly's
        /// resource set; the runtime runs this constructor once, before the first use of any static
        /// member.
        /// </summary>
        static AnalysisStringHelper()
        {
            ResourceService.RegisterStrings("VideoAnalysis.StringResources", typeof(AnalysisStringHelper).Assembly);
            InitDescription();
            ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged); 
        }

        /// <summary>
        /// Clearing first matters because Dictionary.Add throws on a key already present, so
        /// refilling without it would fail on the first entry.
        /// </summary>
        static void ResourceService_LanguageChanged(object sender, EventArgs e)
        {
            AnalysisDescrip.Clear();
            InitDescription();
        }

        static void InitDescription()
        {
            AnalysisDescrip.Add(AnalysisDescription.New,
                    ResourceService.GetString("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.New"));
            AnalysisDescrip.Add(AnalysisDescription.Created,
                ResourceService.GetString("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Created"));
            AnalysisDescrip.Add(AnalysisDescription.Browse,
                ResourceService.GetString("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Browse"));
            AnalysisDescrip.Add(AnalysisDescription.Modified,
                ResourceService.GetString("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Modified"));
            AnalysisDescrip.Add(AnalysisDescription.Exist, ResourceService.GetString("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Exist"));
            AnalysisDescrip.Add(AnalysisDescription.Null, ResourceService.GetString("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Null"));  
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this dictionary
        /// already exists when InitDescription adds to it.
        /// </summary>
        public static IDictionary<AnalysisDescription, String> AnalysisDescrip =
            new Dictionary<AnalysisDescription, String>();

        /// <summary>
        /// Values with no entry, such as default(AnalysisDescription), which is 0 because New
        /// starts at 1, come back as an empty string rather than throwing.
        /// </summary>
        public static String GetString(AnalysisDescription ad)
        {
            if (AnalysisDescrip.ContainsKey(ad))
            {
                return (String)AnalysisDescrip[ad];
            }
            return String.Empty; 
        }
    }

    public enum AnalysisDescription
    {
        New=1,
        Created,
        Browse,
        Modified,
        Exist,
        Null
    }
}
