/*
 * Exception for configuration errors that also carries a log level and the configuration key
 * involved.
 */
using System;
using System.Runtime;

namespace Toolkit
{
 public class ConfigException : Exception
 {
  public LogLevel Source { get; private set; }
  public string Key { get; private set; }
  public ConfigException(LogLevel source, string key, string message) : base(message)
  {
   Source = source;
   Key = key;
  }
 }
}
