using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVio.Settings.Menu;

namespace TalsaVio.Settings.Field
{
    public static class FieldSettingExtensions
    {
        public static IFieldSetting FindFieldSettingByGuid(this IEnumerable<IBaseFieldSetting> fFields, string fieldSettingGuid)
        {
            foreach (IFieldSetting field in fFields)
            {
                if (field.FieldSettingGuid == fieldSettingGuid)
                {
                    return field;
                }
            }

            return null;
        }

        //return the field page contects for this field collection
        public static List<MenuPageContect> FindPageContects(this IEnumerable<IBaseFieldSetting> fFields, List<IMenuPage> menuPages)
        {
            //sort the field settings bo tthe peroper order for the page contects
            List<IBaseFieldSetting> fs = fFields.OrderBy(x => x.MenuPageId).ToList();

            //setup source stings for Menu ID based page contects
            string pageContect = "";
            MenuPageContect new_contect = new MenuPageContect();

            List<MenuPageContect> contects = new List<MenuPageContect>(); 

            foreach (var item in fs)
            {
                if (pageContect != item.MenuPageId)
                {
                    new_contect = new MenuPageContect()
                    {
                        MenuPage = menuPages.Single(z => z.PageId == item.MenuPageId),
                    };

                    pageContect = item.MenuPageId;

                    contects.Add(new_contect);
                }

                new_contect.FieldSettings.Add(item);
            }

            return contects;
        }

        //this function move up the passed fMenu in the menu collection
        public static void MoveFieldSettingUp(this List<IBaseFieldSetting> fMenus, string fieldSettingGuid)
        {
            //get the index of the item to move
            int found_index = 0;
            foreach (IBaseFieldSetting item in fMenus)
            {
                if (item.FieldSettingGuid.Equals(fieldSettingGuid, StringComparison.OrdinalIgnoreCase))
                {
                    if (found_index - 1 >= 0)
                    {
                        fMenus.Swap(found_index, found_index - 1);
                        break;
                    }
                }
                found_index = found_index + 1;
            }
        }

        //swap two items in the list
        private static void Swap<T>(this List<T> list, int index1, int index2)
        {
            T temp = list[index1];
            list[index1] = list[index2];
            list[index2] = temp;
        }

        //this function move menu down the passed fMenu in the menu collection
        public static void MoveFieldSettingDown(this List<IBaseFieldSetting> fMenus, string fieldSettingGuid)
        {
            //get the index of the item to move
            int found_index = 0;
            foreach (IBaseFieldSetting item in fMenus)
            {
                if (item.FieldSettingGuid.Equals(fieldSettingGuid, StringComparison.OrdinalIgnoreCase))
                {
                    if ((found_index + 1) <= fMenus.Count() - 1)
                    {
                        fMenus.Swap(found_index, found_index + 1);
                        break;
                    }
                }
                found_index = found_index + 1;
            }
        }
    }
}
