/*
 * Builds an ${Enum/...} token from an enum's type and value name and translates it. For example, a
 * nested Color enum in Car with the value Red gives "${Enum/Car/Color/Red}".
 */
using UnityEngine;
using System;

public static class ObjectLocalizerExtensions {

    public static string ToLocalizedString(this System.Enum o) {
        Type type = o.GetType();
        string extraPath = string.Empty;
        if (type.IsNested) {
            extraPath = type.DeclaringType.Name + "/";
        }
        string specificEnumVal = Enum.GetName(type, o);
        return Localizer.Translate(string.Format("${{Enum/{2}{0}/{1}}}", type.Name, specificEnumVal, extraPath));
    }
}
