/*
 * Static statistics settings: an enabled flag, a level, the backend kind (PHP by default), an IP
 * to ignore, and the endpoints of the logging services.
 */
using UnityEngine;

public static class StatisticsSetup {
	public static int levelOfStatistic = 0;
	public static bool statisticEnabled = true;

	public static StatisticsKind statisticsKind = StatisticsKind.PHP;

	public static string ignoreIp = "x";

	public static string splunkDomain = "logger.example";
	public static int splunkPort = 8044;
  
  public static string PhpUrl = "http://stats.example/codlog/log.php";
}
