/*
 * Holds a read-only pair of strings, a key and a value, set once in the constructor and exposed
 * through getters.
 */
namespace GarriVel.GalraLix.Editor
{
	public class PairStringKeyValue
	{
    public PairStringKeyValue(string key, string value)
    {
      this._key = key;
      this._value = value;
    }

    public string Key
    {
      get { return this._key; }
    }

    public string Value
    {
      get { return this._value; }
    }

    private string _key = "";
    private string _value = "";
	}
}
