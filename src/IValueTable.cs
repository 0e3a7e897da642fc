/*
 * Reads typed values by key from a named table, checks whether a key exists, and gives a key's
 * scale at t.
 */
using CalmeNo;

public interface IValueTable
{
    string GetName();
    bool HasValue(string key);
    float GetReal(string key);
    int GetInt(string key);
    bool GetBool(string key);
    Point3D GetPoint3D(string key);
    string GetString(string key);

    float GetScale(string key, float t);
}
