/*
 * Copies every readable, non-indexed property of one object onto the writable property of the same
 * name on another, using reflection so the two types may differ. Each value is assigned as the
 * source getter returns it.
 */
using System;
using System.Reflection;

namespace PeldeRel.Helpers
{
    public static class DeepCopyHelper
    {
        /// <summary>
        /// モデル同士のDeep Copyをする
        /// </summary>
        /// <param name="model">コピー元モデル</param>
        /// <param name="toModel">コピー先モデル</param>
        public static void DeepCopy(object model, object toModel)
        {
            Type toModelType = toModel.GetType();
            PropertyInfo[] pInfos = model.GetType().GetProperties();
            foreach (PropertyInfo pInfo in pInfos)
            {
                // public かつインデクサなし
                if (pInfo.CanRead && pInfo.GetIndexParameters().Length == 0)
                {
                    PropertyInfo propIO = toModelType.GetProperty(pInfo.Name);
                    //コピー先に書き込み可能なプロパティがある場合のみコピーを行う
                     if (propIO != null && propIO.CanWrite)
                    {
                        // If the target property's type cannot take the value, SetValue throws,
                        // and properties copied before it keep their new values.
                        propIO.SetValue(toModel,pInfo.GetValue(model, null), null);

                    }
                }
            }
        }
    }
}
