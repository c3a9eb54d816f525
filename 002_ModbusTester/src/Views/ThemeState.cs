/*
 * One process-wide volatile flag, true at start and readable from any thread.
 */
namespace ModbusTester.Views;

public static class ThemeState
{
    public static volatile bool IsEnabled = true;
}
