/*
 * Describes one series entry for a vertical selection list, with its stage and star maxima, title
 * key, image name and character silhouettes, and orders entries by series.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SeriesSelectItem : SMVerticalListItem, IComparable
{
    /// <summary>
    /// Casts with as and passes to the typed CompareTo, so untyped sorting also orders by Series.
    /// </summary>
    int IComparable.CompareTo(object _obj)
    {
        return CompareTo(_obj as SeriesSelectItem);
    }

    public string ImageName { get; set; }

    public string TitleKey { get; set; }

    public Def.SERIES Series { get; set; }

    public int MaxStage { get; set; }

    public int MaxStar { get; set; }

    public List<CharaSilhouettte> SilhouetteList { get; set; }

    public int CompareTo(SeriesSelectItem _obj)
    {
        // Difference of the Series values, for example 3 and 1 give 2, so the first sorts later.
        return Series - _obj.Series;
    }
    public static SeriesSelectItem Make(Def.SERIES a_series,int a_maxStage,int a_maxStar,string a_imageName,string a_titleKey,List<CharaSilhouettte> a_charaList)
    {
        return new SeriesSelectItem
            {
                Series = a_series,
                MaxStage = a_maxStage,
                MaxStar = a_maxStar,
                ImageName = a_imageName,
                TitleKey = a_titleKey,
                SilhouetteList = new List<CharaSilhouettte>(a_charaList),
            };
    }
}
