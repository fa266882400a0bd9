/*
 * Supplies names for components on a design surface by appending a number to the type name.
 * CreateName scans the container's components once, counts those of exactly the requested type and
 * tracks the smallest and largest numeric suffix among their names. It then picks a number from
 * those counts. IsValidName and ValidateName accept every name.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// NameCreationService
    /// </summary>
    public class NameCreationService : INameCreationService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public NameCreationService()
        {
        }
        #region INameCreationService members
        /// <summary>
        /// 创建名称信息
        /// </summary>
        /// <param name="container"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        string INameCreationService.CreateName(IContainer container, Type type)
        {
            ComponentCollection comps = container.Components;
            // These start values lie outside any real suffix, so the first parsed number replaces
            // both.
            int minNumberUnused = Int32.MaxValue;
            int maxNumberUsed = Int32.MinValue;
            int instanceCount = 0;
            for (int i = 0; i < comps.Count; i++)
            {
                Component comp = comps[i] as Component;

                // The comparison is on the exact type, so components of a derived type are not
                // counted.
                if (comp.GetType() == type)
                {
                    // For a TextBox the name is read from the control itself.
                    instanceCount++;

                    // TextBox names come from Control.Name; every other type uses its Site name.
                    string name = (comp is TextBox) ? ((Control)comp).Name : comp.Site.Name;
                    if (name.StartsWith(type.Name))
                    {
                        try
                        {
                            // The text after the type name must parse as an int. Names such as
                            // TextBoxA or a bare TextBox throw, are traced and skipped, yet still
                            // count as instances.
                            int compNumber = int.Parse(name.Substring(type.Name.Length));

                            if (compNumber < minNumberUnused)
                                minNumberUnused = compNumber;

                            if (compNumber > maxNumberUsed)
                                maxNumberUsed = compNumber;
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Trace.WriteLine(e.ToString());
                        }
                    }
                }
            }
            // No instances gives the type name plus 1. If the smallest suffix is above 1, the
            // number just below it is used: TextBox3 and TextBox5 give TextBox2. Otherwise the
            // largest plus one is used: TextBox1 and TextBox4 give TextBox5. When instances exist
            // but none has a numeric suffix, minNumberUnused stays Int32.MaxValue and the result
            // is the type name plus 2147483646.
            if (instanceCount == 0) return type.Name + "1";
            if (minNumberUnused > 1)
            {
                int num1 = minNumberUnused - 1;
                return type.Name + num1.ToString();
            }
            else
            {
                int num2 = maxNumberUsed + 1;
                return type.Name + num2.ToString();
            }
        }
        /// <summary>
        /// 验证名称信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool INameCreationService.IsValidName(string name)
        {
            // Every name is accepted without any check.
            return true;
        }
        /// <summary>
        /// 验证名称信息
        /// </summary>
        /// <param name="name"></param>
        void INameCreationService.ValidateName(string name)
        {
        }
        #endregion INameCreationService members
    }
}
