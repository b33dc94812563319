/*
 * Gives each month its Polish names for display: the Description attribute holds the nominative
 * name and GenetiveName holds the genitive form used inside a date, such as marca for March.
 */
using System.ComponentModel;

namespace System
{
  /// <summary>
  /// Months with their Polish names and genitive names.
  /// </summary>
  public enum Month
  {
    /// <summary>
    /// Values run from 1 to 12 like DateTime.Month, so (Month)date.Month needs no offset; March is
    /// 3.
    /// </summary>
    [Description("Styczeń"), GenetiveName("stycznia")] January = 1,
    [Description("Luty"), GenetiveName("lutego")] February = 2,
    [Description("Marzec"), GenetiveName("marca")] March = 3,
    [Description("Kwiecień"), GenetiveName("kwietnia")] April = 4,
    [Description("Maj"), GenetiveName("maja")] May = 5,
    [Description("Czerwiec"), GenetiveName("czerwca")] June = 6,
    [Description("Lipiec"), GenetiveName("lipca")] July = 7,
    [Description("Sierpień"), GenetiveName("sierpnia")] August = 8,
    [Description("Wrzesień"), GenetiveName("września")] September = 9,
    [Description("Październik"), GenetiveName("października")] October = 10,
    [Description("Listopad"), GenetiveName("listopada")] November = 11,
    [Description("Grudzień"), GenetiveName("grudnia")] December = 12
  }
}
