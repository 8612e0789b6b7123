/*
 * Kinds a JSON value can hold, with separate integer kinds for ulong and long.
 */
namespace Boomlagoon.JSON
{
  public enum JSONValueType
  {
    String,
    Number,
    Ulong,
    Long,
    Object,
    Array,
    Boolean,
    Null,
  }
}
