/*
 * Fills the page's entries and pickers from a ClassPerson once, in the constructor. Nothing is
 * written back to the person.
 */
using norriTo.Resx;
using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// A person's data as it was handed in; the pickers show the items in the order of PageCreateAccount.
    /// </summary>
    public partial class PagePatientDetail : ContentPage
    {
        public PagePatientDetail(ClassPerson clsPerson)
        {
            InitializeComponent();

            entPatId.Text = clsPerson.strUid;
            entName.Text = clsPerson.strName;
            entNameMiddle.Text = clsPerson.strMiddleName;
            entNameFirst.Text = clsPerson.strFirstName;
            // The dots are literal in this custom format, so 5 March 1990 shows as 05.03.1990.
            entBirthdate.Text = clsPerson.dateBithDate.ToString("dd.MM.yyyy");

            piGender.ItemsSource = new[] { AppResources.PatientDetail_piGenderFemale, AppResources.PatientDetail_piGenderMale, AppResources.PatientDetail_piGenderIntersexual, AppResources.PatientDetail_piGenderUnknown };
            // The selected index comes from ClassPerson's mapping, so the item order here must
            // match that mapping's indices. A result of -1 leaves the picker with no selection.
            piGender.SelectedIndex = clsPerson.ShortcutToPickerIndexGender(clsPerson.strGender);
            // The identity list reuses the female and male texts of the gender picker as its first
            // two items.
            piGenderIdentity.ItemsSource = new[] { AppResources.PatientDetail_piGenderFemale, AppResources.PatientDetail_piGenderMale, AppResources.PatientDetail_piGenderAgender, AppResources.PatientDetail_piGenderBigender, AppResources.PatientDetail_piGenderGenderfluid };
            piGenderIdentity.SelectedIndex = clsPerson.ShortcutToPickerIndexGenderIdentity(clsPerson.strGenderIdentity);
            piTrans.ItemsSource = new[] { AppResources.PatientDetail_piTransYes, AppResources.PatientDetail_piTransNo };
            piTrans.SelectedIndex = clsPerson.ShortcutToPickerIndexTrans(clsPerson.boolTrans);
        }
    }
}
