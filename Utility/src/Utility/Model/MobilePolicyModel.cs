/*
 * Holds a mobile data usage policy as a record that XmlSerializer writes and reads under the
 * MobilePolicy root, with every stored setting kept as a plain bool or string. Numeric and date
 * settings travel as text, and the XmlIgnore properties at the end parse that text again on every
 * read without writing anything back. A cycle code decides whether DataUsageCycleDay is read as a
 * day number or as a timestamp, and each limit type code picks the unit used to turn a limit into
 * bytes. Setters do no checking, so bad text only shows up later as a default value from those
 * parsed views.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Utility.Enums;

namespace Utility.Model
{
    /// <summary>
    /// Model for Managing Mobile Policy
    /// </summary>
    [Serializable]
    [XmlRoot("MobilePolicy")]
    public class MobilePolicyModel
    {
        /// <summary>
        /// Backing fields for the serialized properties; XML element names come from the public
        /// property names, not from these fields, so this one is written as EnableDataUsage.
        /// </summary>
        private bool _DataUsage;
        /// <summary>
        /// Cycle settings held as text; their parsed forms are DataUsageCycleProp,
        /// DataUsageCycleDayProp, DataUsageCycleDayCustom and CustomNoOfDaysProp.
        /// </summary>
        private string _DataUsageCycle;
        private string _DataUsageCycleDay;
        private string _CustomNoOfDays;
        /// <summary>
        /// Warning settings: an on/off flag, the limit amount as text and the unit code as text,
        /// read back through WarningLimitProp and WarningLimitTypeProp.
        /// </summary>
        private bool _Warning;
        private string _WarningLimit;
        private string _WarningLimitType;
        /// <summary>
        /// Threshold settings, laid out like the warning ones and read back through
        /// ThresholdLimitProp and ThresholdLimitTypeProp.
        /// </summary>
        private bool _Threshold;
        private string _ThresholdLimit;
        private string _ThresholdLimitType;
        /// <summary>
        /// Alert switches and their email address; the Warning-prefixed fields below are a separate
        /// set of the same kind of switches.
        /// </summary>
        private bool _AlertToMDM;
        private bool _AlertToDevice;
        private bool _AlertToEmail;
        private string _EmailAddress;
        private string _WarningEmailAddress;
        private bool _WarningAlertToEmail;
        private bool _WarningAlertToDevice;
        private bool _WarningBlockDataUsage;
        private bool _ThresholdBlockDataUsage;
        private bool _WarningAlertToMDM;
        private bool _WarningBlockDataProfile;
        private bool _BlockDataProfile;
        /// <summary>
        /// These back the ApplyJob properties, so in XML they appear as ApplyJobWarning,
        /// ApplyJobThreshold, ApplyJobIdWarning and ApplyJobIdThreshold.
        /// </summary>
        private bool _ApplyWarning;
        private bool _ApplyThreshold;
        private string _ApplyIdWarning;
        private string _ApplyIdThreshold;

        public MobilePolicyModel()
        {
            // XmlSerializer runs this parameterless constructor before filling in elements, so a
            // document with no EnableDataUsage element deserializes with data usage enabled
            // instead of the bool default false.
            EnableDataUsage = true;
        }

        /// <summary>
        /// Enable data usage
        /// </summary>
        public bool EnableDataUsage
        {
            get
            {
                return _DataUsage;
            }
            set
            {
                _DataUsage = value;
            }
        }

        /// <summary>
        /// Get data usage cycle
        /// </summary>
        public string DataUsageCycle
        {
            // Stored raw; only DataUsageCycleProp interprets it, and that cycle code then decides
            // how DataUsageCycleDay is read.
            get
            {
                return _DataUsageCycle;
            }
            set
            {
                _DataUsageCycle = value;
            }
        }
        
        /// <summary>
        /// Get data usage cycle day
        /// </summary>
        public string DataUsageCycleDay
        {
            // One string with two readings: a day number when the cycle code is 0 or 1, and a
            // yyyyMMddHHmmssfff timestamp when it is 3.
            get
            {
                return _DataUsageCycleDay;
            }
            set
            {
                _DataUsageCycleDay = value;
            }
        }

        /// <summary>
        /// Custom number of days
        /// </summary>
        public string CustomNoOfDays
        {
            // Read as an integer by CustomNoOfDaysProp; nothing in this class ties it to a
            // particular cycle code.
            get
            {
                return _CustomNoOfDays;
            }
            set
            {
                _CustomNoOfDays = value;
            }
        }

        /// <summary>
        /// Warning
        /// </summary>
        public bool Warning
        {
            get
            {
                return _Warning;
            }
            set
            {
                _Warning = value;
            }
        }

        /// <summary>
        /// Warning limit
        /// </summary>
        public string WarningLimit
        {
            // Decimal text parsed by WarningLimitProp with the current culture, so whether "1.5"
            // or "1,5" reads as one and a half depends on the machine's culture.
            get
            {
                return _WarningLimit;
            }
            set
            {
                _WarningLimit = value;
            }
        }

        /// <summary>
        /// Warning limit type
        /// </summary>
        public string WarningLimitType
        {
            // Unit code as text: WarningLimitProp treats 2 as megabytes and 3 as gigabytes, and
            // any other value makes it return 0.
            get
            {
                return _WarningLimitType;
            }
            set
            {
                _WarningLimitType = value;
            }
        }

        /// <summary>
        /// Threshold
        /// </summary>
        public bool Threshold
        {
            get
            {
                return _Threshold;
            }
            set
            {
                _Threshold = value;
            }
        }

        /// <summary>
        /// Threshold limit
        /// </summary>
        public string ThresholdLimit
        {
            // Follows the same text rules as WarningLimit and is read by ThresholdLimitProp.
            get
            {
                return _ThresholdLimit;
            }
            set
            {
                _ThresholdLimit = value;
            }
        }

        /// <summary>
        /// Threshold limit type
        /// </summary>
        public string ThresholdLimitType
        {
            // Uses the same codes as WarningLimitType: 2 for MB, 3 for GB, and anything else gives
            // a ThresholdLimitProp of 0.
            get
            {
                return _ThresholdLimitType;
            }
            set
            {
                _ThresholdLimitType = value;
            }
        }

        /// <summary>
        /// Alert to MDM
        /// </summary>
        public bool AlertToMDM
        {
            get
            {
                return _AlertToMDM;
            }
            set
            {
                _AlertToMDM = value;
            }
        }

        /// <summary>
        /// Alert to device
        /// </summary>
        public bool AlertToDevice
        {
            get
            {
                return _AlertToDevice;
            }
            set
            {
                _AlertToDevice = value;
            }
        }

        /// <summary>
        /// Alert to email
        /// </summary>
        public bool AlertToEmail
        {
            get
            {
                return _AlertToEmail;
            }
            set
            {
                _AlertToEmail = value;
            }
        }

        /// <summary>
        /// Email address
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return _EmailAddress;
            }
            set
            {
                _EmailAddress = value;
            }
        }

        /// <summary>
        /// Warning email address
        /// </summary>
        public string WarningEmailAddress
        {
            get
            {
                return _WarningEmailAddress;
            }
            set
            {
                _WarningEmailAddress = value;
            }
        }

        /// <summary>
        /// Warning alert to email
        /// </summary>
        public bool WarningAlertToEmail
        {
            get
            {
                return _WarningAlertToEmail;
            }
            set
            {
                _WarningAlertToEmail = value;
            }
        }

        /// <summary>
        /// Warning alert to device
        /// </summary>
        public bool WarningAlertToDevice
        {
            get
            {
                return _WarningAlertToDevice;
            }
            set
            {
                _WarningAlertToDevice = value;
            }
        }

        /// <summary>
        /// Warning block data usage
        /// </summary>
        public bool WarningBlockDataUsage
        {
            get
            {
                return _WarningBlockDataUsage;
            }
            set
            {
                _WarningBlockDataUsage = value;
            }
        }

        /// <summary>
        /// Block data usage
        /// </summary>
        public bool ThresholdBlockDataUsage
        {
            get
            {
                return _ThresholdBlockDataUsage;
            }
            set
            {
                _ThresholdBlockDataUsage = value;
            }
        }

        /// <summary>
        /// Alert to MDM
        /// </summary>
        public bool WarningAlertToMDM
        {
            get
            {
                return _WarningAlertToMDM;
            }
            set
            {
                _WarningAlertToMDM = value;
            }
        }

        /// <summary>
        /// Block data profile
        /// </summary>
        public bool WarningBlockDataProfile
        {
            get
            {
                return _WarningBlockDataProfile;
            }
            set
            {
                _WarningBlockDataProfile = value;
            }
        }

        /// <summary>
        /// Block data profile
        /// </summary>
        public bool BlockDataProfile
        {
            get
            {
                return _BlockDataProfile;
            }
            set
            {
                _BlockDataProfile = value;
            }
        }

        /// <summary>
        /// Apply job warning
        /// </summary>
        public bool ApplyJobWarning
        {
            get
            {
                return _ApplyWarning;
            }
            set
            {
                _ApplyWarning = value;
            }
        }

        /// <summary>
        /// Apply job threshold
        /// </summary>
        public bool ApplyJobThreshold
        {
            get
            {
                return _ApplyThreshold;
            }
            set
            {
                _ApplyThreshold = value;
            }
        }

        /// <summary>
        /// Apply job id warning
        /// </summary>
        public string ApplyJobIdWarning
        {
            get
            {
                return _ApplyIdWarning;
            }
            set
            {
                _ApplyIdWarning = value;
            }
        }

        /// <summary>
        /// Apply job id threshold
        /// </summary>
        public string ApplyJobIdThreshold
        {
            get
            {
                return _ApplyIdThreshold;
            }
            set
            {
                _ApplyIdThreshold = value;
            }
        }

        /// <summary>
        /// Get data usage cycle
        /// </summary>
        [XmlIgnore]
        public int DataUsageCycleProp
        {
            // Having no setter and carrying XmlIgnore keeps this view out of the XML; only
            // DataUsageCycle is stored.
            get
            {
                // Starts at -1, so a null, empty or whitespace DataUsageCycle reports -1. Text
                // that is present but not an integer gives 0 instead, because int.TryParse writes
                // 0 to its out argument on failure. Examples: "3" gives 3, "" gives -1, and "x"
                // gives 0.
                int _DataUsageCycleProp = -1;
                if (!string.IsNullOrWhiteSpace(this.DataUsageCycle))
                {
                    int.TryParse(this.DataUsageCycle, out _DataUsageCycleProp);
                }
                return _DataUsageCycleProp;
            }
        }

        /// <summary>
        /// Custom number of days
        /// </summary>
        [XmlIgnore]
        public int CustomNoOfDaysProp
        {
            get
            {
                // Follows the same rules as DataUsageCycleProp: blank text gives -1 and unparsable
                // text gives 0, while "30" gives 30.
                int _CustomNoOfDaysProp = -1;
                if (!string.IsNullOrWhiteSpace(this.CustomNoOfDays))
                {
                    int.TryParse(this.CustomNoOfDays, out _CustomNoOfDaysProp);
                }
                return _CustomNoOfDaysProp;
            }
        }

        /// <summary>
        /// Get warning limit type
        /// </summary>
        [XmlIgnore]
        public int WarningLimitTypeProp
        {
            get
            {
                // Blank text gives -1, which matches neither 2 nor 3, so WarningLimitProp then
                // returns 0; unparsable text gives 0 with the same effect.
                int _WarningLimitTypeProp = -1;
                if (!string.IsNullOrWhiteSpace(this.WarningLimitType))
                {
                    int.TryParse(this.WarningLimitType, out _WarningLimitTypeProp);
                }
                return _WarningLimitTypeProp;
            }
        }

        /// <summary>
        /// Get threshold limit type
        /// </summary>
        [XmlIgnore]
        public int ThresholdLimitTypeProp
        {                
            get
            {
                // Mirrors WarningLimitTypeProp and feeds ThresholdLimitProp.
                int _ThresholdLimitTypeProp = -1;
                if (!string.IsNullOrWhiteSpace(this.ThresholdLimitType))
                {
                    int.TryParse(this.ThresholdLimitType, out _ThresholdLimitTypeProp);
                }
                return _ThresholdLimitTypeProp;
            }
        }

        /// <summary>
        /// Data usage cycle day
        /// </summary>
        [XmlIgnore]
        public int DataUsageCycleDayProp
        {
            get
            {
                // Stays 0 for every cycle code other than 0 or 1, including -1 for a blank cycle,
                // because under code 3 the same string holds a timestamp.
                int _DataUsageCycleDayProp = 0;
                if (DataUsageCycleProp == 0 || DataUsageCycleProp == 1)
                {
                    if (!string.IsNullOrWhiteSpace(this.DataUsageCycleDay))
                    {
                        // Examples: cycle "1" with day "15" gives 15; cycle "3" with any day text
                        // gives 0; day text that is not an integer gives 0.
                        int.TryParse(this.DataUsageCycleDay, out _DataUsageCycleDayProp);
                    }
                }                
                return _DataUsageCycleDayProp;
            }
        }

        /// <summary>
        /// Data usage cycle day - custom
        /// </summary>
        [XmlIgnore]
        public DateTime DataUsageCycleDayCustom
        {
            get
            {
                // The result is MinValue whenever the cycle code is not 3, the day text is blank,
                // or parsing fails, since TryParseExact also leaves MinValue in its out argument
                // on failure; a caller can test for MinValue to spot an unset custom date.
                DateTime _DataUsageCycleDayCustomProp = DateTime.MinValue;
                if (DataUsageCycleProp == 3)
                {
                    if (!string.IsNullOrWhiteSpace(this.DataUsageCycleDay))
                    {
                        // The text must be exactly 17 digits: a four-digit year, then two digits
                        // each for month, day, 24-hour hour, minute and second, then three for
                        // milliseconds. DateTimeStyles.None allows no surrounding whitespace, and
                        // the result's Kind is Unspecified.
                        DateTime.TryParseExact(this.DataUsageCycleDay, "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _DataUsageCycleDayCustomProp);
                    }                    
                }
                return _DataUsageCycleDayCustomProp;
            }
        }

        /// <summary>
        /// Warning limit
        /// </summary>
        [XmlIgnore]
        public long WarningLimitProp
        {
            get
            {
                // _limit is left at 0 if WarningLimit does not parse as a double, and that 0 is
                // still passed to the conversion when the unit code is 2 or 3.
                double _limit = 0;
                long _WarningLimitProp = 0;
                if (!string.IsNullOrWhiteSpace(this.WarningLimit))
                {
                    double.TryParse(this.WarningLimit, out _limit);                    
                    // Example: WarningLimit "1.5" with WarningLimitType "3" passes 1.5 and
                    // DataUnit.GB to UtilityClass.ConvertToBytes, while the same limit with type
                    // "1" or a blank type skips conversion and returns 0.
                    if (WarningLimitTypeProp == 2)
                    {
                        return UtilityClass.ConvertToBytes(_limit, DataUnit.MB);
                    }
                    else if (WarningLimitTypeProp == 3)
                    {
                        return UtilityClass.ConvertToBytes(_limit, DataUnit.GB);
                    }
                }
                // Reached when the limit text is blank or the unit code is anything other than 2
                // or 3.
                return _WarningLimitProp;
            }
        }

        /// <summary>
        /// Threshold limit
        /// </summary>
        [XmlIgnore]
        public long ThresholdLimitProp
        {
            get
            {
                // Same flow as WarningLimitProp but using ThresholdLimit and
                // ThresholdLimitTypeProp: code 2 converts as MB, code 3 as GB, and blank text or
                // any other code returns 0.
                double _limit = 0;
                long _ThresholdLimitProp = 0;
                if (!string.IsNullOrWhiteSpace(this.ThresholdLimit))
                {
                    double.TryParse(this.ThresholdLimit, out _limit);                    
                    if (ThresholdLimitTypeProp == 2)
                    {
                        return UtilityClass.ConvertToBytes(_limit, DataUnit.MB);
                    }
                    else if (ThresholdLimitTypeProp == 3)
                    {
                        return UtilityClass.ConvertToBytes(_limit, DataUnit.GB);
                    }
                }                
                return _ThresholdLimitProp;
            }
        }
    }
}
