/*
 * Holds one menu page together with a list of field settings, both exposed through plain get/set
 * properties that do no checking.
 */
using System.Collections.Generic;
using TalsaVio.Settings.Field;

namespace TalsaVio.Settings.Menu
{
    public class MenuPageContect
    {
        private IMenuPage menuPage;
        /// <summary>
        /// Starts as an empty list, but the setter can replace it with any list, including null.
        /// </summary>
        private List<IBaseFieldSetting> fieldSettings = new List<IBaseFieldSetting>();

        public IMenuPage MenuPage
        {
            get { return menuPage; }
            set { menuPage = value; }
        }

        public List<IBaseFieldSetting> FieldSettings
        {
            get { return fieldSettings; }
            set { fieldSettings = value; }
        }
 
    }
}
