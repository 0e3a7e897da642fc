/*
 * Identifies an asset bundle by a name and path pair and gives it value equality, so two
 * separately built locators with the same strings compare equal through Equals, == and hashed
 * collections. Equals and both operators end in the private eq comparison of the two strings.
 */
using UnityEngine;

public class AssetBundleLocator
{
    public string bundleName;
    public string bundlePath;
    public AssetBundleLocator(string name, string path)
    {
        bundleName = name;
        bundlePath = path;
    }
    bool eq(AssetBundleLocator other)
    {
        return bundleName == other.bundleName &&
               bundlePath == other.bundlePath;
    }

    bool eq(object obj)
    {
        if (obj is AssetBundleLocator)
        {
            return eq((AssetBundleLocator)obj);
        }
        return false;
    }
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        return eq(obj);
    }
    /// <summary>
    /// Concatenating the two strings keeps equal locators on equal hash codes; a null field
    /// concatenates as an empty string.
    /// </summary>
    public override int GetHashCode()
    {
        return (bundleName + bundlePath).GetHashCode();
    }

    public override string ToString()
    {
        return "Bundle:" + bundleName + " - Path:" + bundlePath;
    }
    /// <summary>
    /// The reference check first makes two nulls equal; after it, a single null side returns false
    /// instead of calling eq on null.
    /// </summary>
    public static bool operator ==(AssetBundleLocator left, AssetBundleLocator right)
    {
        if (object.ReferenceEquals(left, right))
        {
            return true;
        }
        if (((object)left == null) || ((object)right == null))
        {
            return false;
        }
        return left.eq(right);
    }
    public static bool operator !=(AssetBundleLocator left, AssetBundleLocator right)
    {
        return !(left == right);
    }
}
