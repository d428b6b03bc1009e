/*
 * Holds string-keyed event values; addParameter throws on a duplicate key, and getValue throws on
 * a missing key or a wrong type.
 */
using System.Collections.Generic;

public class WbEventParameter 
{
  private Dictionary<string, object> parameter = new Dictionary<string, object>();
  
  public void addParameter(string key, object value)
  {
    parameter.Add(key, value);
  }
  
  public bool hasValue(string key)
  {
    return parameter.ContainsKey(key);
  }
  
  public T getValue<T>(string key)
  {
    return (T)parameter[key];
  }
}
