/*
 * Holds the fixed set of activity reference codes and turns a code into its description.
 * ActivityReferenceCode computes Description from Code on every read through GetCodeDescription.
 * The collection is filled with the five known codes on construction and also keeps an upper-case
 * keyed lookup for finding a code's description.
 */
using System;
using System.Linq;
using Syvenor.DocumentModel.Interfaces;
using System.Collections.ObjectModel;

namespace Syvenor.DocumentModel
{
    public class ActivityReferenceCode : IActivityReferenceCode
    {
        public string Code
        {
            get;
            set;
        }
        public string Description
        {
            get
            {
                return GetCodeDescription(this.Code);
            }
        }

        public static string GetCodeDescription(string strCode)
        {
            string strReturn = "";

            // The match is case-insensitive because the code is upper-cased first; strCode must
            // not be null, and any unknown code gives an empty string.
            switch (strCode.ToUpper())
            {
                case "ASD":
                    strReturn = "Annual Shut Down";
                    break;
                case "FFT":
                    strReturn = "Failure Finding";
                    break;
                case "OCM":
                    strReturn = "On Condition Monitoring Wear-Out";
                    break;
                case "OVH":
                    strReturn = "Overhaul";
                    break;
                case "SER":
                    strReturn = "Service";
                    break;
                default:
                    strReturn = "";
                    break;
            }
            return strReturn;
        }
    }

    public class ActivityReferenceCodeCollection : ObservableCollection<ActivityReferenceCode>, IActivityReferenceCodeCollection
    {
        #region Fields (1) 

        private readonly ReadOnlyDictionary<string, ActivityReferenceCode> _dictionary;

        #endregion Fields

        #region Constructors (1) 

        public ActivityReferenceCodeCollection()
        {
            this.Add(new ActivityReferenceCode() { Code = "ASD" });
            this.Add(new ActivityReferenceCode() { Code = "FFT" });
            this.Add(new ActivityReferenceCode() { Code = "OCM" });
            this.Add(new ActivityReferenceCode() { Code = "OVH" });
            this.Add(new ActivityReferenceCode() { Code = "SER" });

            // Built once after the five Adds, so the lookup is a snapshot: items added to the
            // collection later are not found by GetModeDescription. ToDictionary throws if two
            // codes share the same upper-case form.
            this._dictionary = new ReadOnlyDictionary<string, ActivityReferenceCode>(this.ToDictionary(code => code.Code.ToUpper()));
        }
        #endregion Constructors

        /// <summary>
        /// For example "ovh" becomes the key "OVH" and returns "Overhaul"; a code not in the lookup
        /// returns an empty string.
        /// </summary>
        public string GetModeDescription(string strCode)
        {
            string strReturn = "";
            string strSearchKey = strCode.ToUpper();
            if (this._dictionary.ContainsKey(strSearchKey))
                strReturn = this._dictionary[strSearchKey].Description;
            return strReturn;
        }

    }
}
