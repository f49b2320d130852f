/*
 * Shared colour list; its count sets how many states a symbol button cycles through.
 */
using System.Collections.Generic;
using UnityEngine;

static class PortalColours
{
    public static List<Color> PortalColors = new List<Color>()
    {
        new Color(0, 1, 36 / 255f,1),
        new Color(1,0,0,1),
        new Color(14 / 255f,0,1,1),
        new Color(0,0,0,0),
    };
}
