using System;

namespace norriTo
{
    /// <summary>
    /// A person as the server knows it: the logged-in user, a chat partner or a new account. The
    /// picker helpers follow the item order that PageCreateAccount builds.
    /// </summary>
    public class ClassPerson
    {
        private static readonly string[] _strGenders = { "f", "m", "i", "u" };
        private static readonly string[] _strGenderIdentities = { "f", "m", "a", "b", "g" };

        public string strUid { get; set; } = "";
        public string strEmail { get; set; } = "";
        public string strPassword { get; set; } = "";
        public string strName { get; set; } = "";
        public string strMiddleName { get; set; } = "";
        public string strFirstName { get; set; } = "";
        public string strMandantUid { get; set; } = "";
        public string strTrainerUid { get; set; } = "";
        public DateTime dateBithDate { get; set; } = DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        public string strGender { get; set; } = "";
        public string strGenderIdentity { get; set; } = "";
        public bool boolTrans { get; set; }
        public bool boolIsTrainer { get; set; }
        public bool boolIsAdmin { get; set; }
        public bool boolIsActive { get; set; }
        public bool boolIsSelfCreated { get; set; }
        public bool boolIsValidated { get; set; }

        /// <summary>
        /// An unknown shortcut gives the first item.
        /// </summary>
        public int ShortcutToPickerIndexGender(string strShortcut)
        {
            return Math.Max(0, Array.IndexOf(_strGenders, strShortcut));
        }

        public int ShortcutToPickerIndexGenderIdentity(string strShortcut)
        {
            return Math.Max(0, Array.IndexOf(_strGenderIdentities, strShortcut));
        }

        /// <summary>
        /// Yes comes before No, so true is index 0.
        /// </summary>
        public int ShortcutToPickerIndexTrans(bool boolTrans)
        {
            return boolTrans ? 0 : 1;
        }

        /// <summary>
        /// An index outside the items, such as -1, gives the first shortcut.
        /// </summary>
        public string PickerIndexToShortcutGender(int intIndex)
        {
            return intIndex >= 0 && intIndex < _strGenders.Length ? _strGenders[intIndex] : _strGenders[0];
        }

        public string PickerIndexToShortcutGenderIdentity(int intIndex)
        {
            return intIndex >= 0 && intIndex < _strGenderIdentities.Length ? _strGenderIdentities[intIndex] : _strGenderIdentities[0];
        }

        public bool PickerIndexToShortcutTrans(int intIndex)
        {
            return intIndex == 0;
        }
    }
}
