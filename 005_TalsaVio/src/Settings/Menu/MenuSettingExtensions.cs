using System;
using System.Collections.Generic;
using System.Linq;
using TalsaVio.Settings.Field;

namespace TalsaVio.Settings.Menu
{
    public static class MenuSettingExtensions
    {
        /// <summary>
        /// extension method which finds all menu settings which match to a given menu identifier
        /// returns a list with found menu settings or null
        /// </summary>
        /// <param name="fMenu">IEnumerable<IMenuSetting></param>
        /// <param name="menuidentifier">menu identifier</param>
        /// <returns>List<IMenuSetting> or null</returns>
        public static List<IMenuSetting> FindMenuSettingByMenuIdentifier(this IEnumerable<IMenuSetting> fMenu, string menuidentifier)
        {
            List<IMenuSetting> tResult = new List<IMenuSetting>();

            foreach (var setting in fMenu)
            {
                if (setting.Identifier.Equals(menuidentifier, StringComparison.OrdinalIgnoreCase))
                    tResult.Add(setting);
            }

            if (tResult.Count == 0)
                return null;

            return tResult;
        }

        /// <summary>
        /// extension method which finds all field settings in all menus which is defined by the given generic field type
        /// returns a list with all found field settins or null
        /// </summary>
        /// <param name="fMenu">IEnumerable<IMenuSetting></param>
        /// <param name="fieldType">field type</param>
        /// <returns>List<IFieldSetting> or null</returns>
        public static List<IBaseFieldSetting> FindAllFieldSettingsByType(this IEnumerable<IMenuSetting> fMenu, Type fieldType)
        {
            List<IBaseFieldSetting> tResult = new List<IBaseFieldSetting>();

            foreach (var menuSetting in fMenu)
            {
                foreach (var fieldSetting in menuSetting.FieldSettings)
                {
                    if (fieldSetting.GetType() == fieldType)
                        tResult.Add(fieldSetting);
                }
            }

            if (tResult.Count == 0)
                return null;

            return tResult;
        }

        /// <summary>
        /// extension method which finds a menu by the menu guid
        /// returns the found menu setting or null
        /// </summary>
        /// <param name="fMenu">IEnumerable<IMenuSetting></param>
        /// <param name="menuGuid">menu guid</param>
        /// <returns>found menu setting or null</returns>
        public static IMenuSetting FindMenuSettingByGuid(this IEnumerable<IMenuSetting> fMenu, string menuGuid)
        {
            foreach (var setting in fMenu)
                if (setting.MenuGuid.Equals(menuGuid, StringComparison.OrdinalIgnoreCase))
                    return setting;

            return null;
        }

        /// <summary>
        /// extension method which finds a menu by the field setting guid
        /// returns the found menu setting or null
        /// </summary>
        /// <param name="fMenu">IEnumerable<IMenuSetting></param>
        /// <param name="fieldGuid">field guid</param>
        /// <returns>found menu setting or null</returns>
        public static IMenuSetting FindMenuSettingByFieldSettingGuid(this IEnumerable<IMenuSetting> fMenu, string fieldGuid)
        {
            foreach (var setting in fMenu)
                if (setting.FieldSettings.FindFieldSettingByGuid(fieldGuid) != null)
                    return setting;

            return null;
        }

        /// <summary>
        /// extension method which calculates the maximum count of field sttings in all menus
        /// returns the calculated maximum field count value
        /// </summary>
        /// <param name="fMenus">IEnumerable<IMenuSetting></param>
        /// <returns>maximum field count value</returns>
        public static Int32 MaxFieldCount(this IEnumerable<IMenuSetting> fMenus)
        {
            Int32 result = 0;

            foreach (var setting in fMenus)
            {
                if (setting.FieldSettings.Count > result)
                    result = setting.FieldSettings.Count;
            }

            return result;
        }

        /// <summary>
        /// extension method which changes to indexed items in the given list
        /// </summary>
        /// <typeparam name="T">type of list</typeparam>
        /// <param name="list">List<T></param>
        /// <param name="index1">index of first item</param>
        /// <param name="index2">index of second item</param>
        private static void Swap<T>(this List<T> list, Int32 index1, Int32 index2)
        {
            T temp = list[index2];
            list[index2] = list[index1];
            list[index1] = temp;
        }

        /// <summary>
        /// extension method which moves a menu setting up
        /// </summary>
        /// <param name="fMenus">List<IMenuSetting></param>
        /// <param name="menuGuid">menu guid</param>
        public static void MoveMenuSettingUp(this List<IMenuSetting> fMenus, string menuGuid)
        {
            Int32 index = 0;

            foreach (var setting in fMenus)
            {
                if (setting.MenuGuid.Equals(menuGuid, StringComparison.OrdinalIgnoreCase))
                {
                    if (index - 1 >= 0)
                    {
                        fMenus.Swap<IMenuSetting>(index, index - 1);
                        break;
                    }
                }

                index++;
            }
        }

        /// <summary>
        /// extension method which moves a menu setting down
        /// </summary>
        /// <param name="fMenus">List<IMenuSetting></param>
        /// <param name="menuGuid">menu guid</param>
        public static void MoveMenuSettingDown(this List<IMenuSetting> fMenus, string menuGuid)
        {
            Int32 index = 0;

            foreach (var setting in fMenus)
            {
                if (setting.MenuGuid.Equals(menuGuid, StringComparison.OrdinalIgnoreCase))
                {
                    if (index + 1 <= fMenus.Count() - 1)
                    {
                        fMenus.Swap<IMenuSetting>(index, index + 1);
                        break;
                    }
                }

                index++;
            }
        }
    }
}
