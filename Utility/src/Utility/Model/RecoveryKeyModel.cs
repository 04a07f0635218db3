/*
 * A serializable record, typed RecoveryKey in XML, that links a drive letter to a list of
 * VolumeKeyProtectorModel entries. The list is null until assigned, and the getter returns that
 * same list, so callers can change it in place.
 */
using System;
using System.Collections.Generic;

namespace Utility.Model
{
    [Serializable]
    [System.Xml.Serialization.XmlType("RecoveryKey")]
    public class RecoveryKeyModel
    {
        private string _DriveLetter;
        private List<VolumeKeyProtectorModel> _VolumeKeyProtectors;

        public string DriveLetter
        {
            get
            {
                return this._DriveLetter;
            }
            set
            {
                this._DriveLetter = value;
            }
        }

        public List<VolumeKeyProtectorModel> VolumeKeyProtectors
        {
            get
            {
                return this._VolumeKeyProtectors;
            }
            set
            {
                this._VolumeKeyProtectors = value;
            }
        }
    }
}
