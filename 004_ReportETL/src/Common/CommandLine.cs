/*
 * Stores command-line parameters as a map from each name to a list of values. The map is filled
 * either by parsing an argument array in the constructor or by calls to AddParam. Values for the
 * same name accumulate in order. GetValue joins them with spaces, and CreateCommandLine writes the
 * whole map back out as one dash-prefixed string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Common
{
  public class CommandLine
  {
    #region Variables
    /// <summary>
    /// A name gets its list at the same moment its first value is added.
    /// </summary>
    private Dictionary<string, List<string>> _ParamMap;
    #endregion

    #region Constructors
    public CommandLine()
    {
      _ParamMap = new Dictionary<string, List<string>>();
    }

    public CommandLine(string[] args) : this()
    {
      ParseCommandLine(args);
    }
    #endregion

    #region Methods
    #region Params
    #region Add
    public void AddParam(string paramName, string value)
    {
      if (!_ParamMap.ContainsKey(paramName))
      {
        _ParamMap.Add(paramName, new List<string>());
      }

      _ParamMap[paramName].Add(value);
    }

    public void AddParam(string paramName, int value)
    {
      AddParam(paramName, value.ToString());
    }
    #endregion

    #region Get
    public bool HasParam(string paramName)
    {
      return _ParamMap.ContainsKey(paramName);
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller alter this instance; returns
    /// null when the name is absent.
    /// </summary>
    public List<string> GetValueList(string paramName)
    {
      if (HasParam(paramName))
      {
        return _ParamMap[paramName];
      }
      return null;
    }

    /// <summary>
    /// Joins the values with single spaces, e.g. ["a","b"] gives "a b"; an unknown name gives an
    /// empty string rather than null.
    /// </summary>
    public string GetValue(string paramName)
    {
      StringBuilder value = new StringBuilder();
      List<string> values = GetValueList(paramName);
      if (values == null)
      {
        return value.ToString();
      }

      foreach (string param in values)
      {
        value.Append(param);
        value.Append(" ");
      }

      // Drops the trailing space; the guard stops an empty list from trying to remove at index -1.
      if (values.Count > 0)
      {
        value.Remove(value.Length - 1, 1);
      }

      return value.ToString();           
    }
    #endregion

    #endregion

    public string CreateCommandLine()
    {
      StringBuilder commandLine = new StringBuilder();
      foreach (KeyValuePair<string, List<string>> kvp in _ParamMap)
      {
        string paramName = kvp.Key;
        foreach (string paramValue in kvp.Value)
        {
          if (commandLine.Length > 0)
          {
            commandLine.Append(" ");
          }
          if (paramValue != null)
          {
            // A value containing a space or quote causes the whole -name:value token to be wrapped
            // in quotes, with inner quotes backslash-escaped.
            if (paramValue.Contains(" ") || (paramValue.Contains("\"")))
            {
              commandLine.Append("\"-");
              commandLine.Append(paramName);
              commandLine.Append(":");
              commandLine.Append(paramValue.Replace("\"", "\\\""));
              commandLine.Append("\"");
            }
            else
            {
              commandLine.Append("-");
              commandLine.Append(paramName);
              commandLine.Append(":");
              commandLine.Append(paramValue);
            }
          }
          else
          {
            // A null value is written as a bare flag with no colon.
            commandLine.Append("-");
            commandLine.Append(paramName);
          }
        }
      }

      return commandLine.ToString();
    }

    private void ParseCommandLine(string[] args)
    {
      // Parse args (example from Main(string[] args))
      Regex paramRegex = new Regex(@"-([^ :]+)(?::)?(.*)");
      // Carries across iterations, so "-files a b" stores an empty value, then a and b, all under
      // files.
      string paramName = "";
      foreach (string arg in args)
      {
        string paramValue = "";
        // Group 1 takes the name up to a space or colon, and group 2 takes everything after an
        // optional colon: "-out:a.txt" gives out and a.txt, while "-v" gives v with an empty
        // value.
        Match match = paramRegex.Match(arg);
        if (match.Success)
        {
          paramName = match.Groups[1].Value;
          paramValue = match.Groups[2].Value;
        }
        else
        {
          paramValue = arg;
        }

        if (!_ParamMap.ContainsKey(paramName))
        {
          _ParamMap.Add(paramName, new List<string>());
        }
        _ParamMap[paramName].Add(paramValue);
      }
    }
    #endregion
  }
}
