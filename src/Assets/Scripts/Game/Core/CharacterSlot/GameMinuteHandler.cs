/*
 * Answers the seconds-per-game-minute query with the SecondsPerGameMinute variable's Value, which
 * is read again on every query.
 */
using Common;

namespace Game
{
  public class GameMinuteHandler : AcademiaComponent
  {
    private static readonly FloatGameVariable SECONDS_PER_GAME_MINUTE = new FloatGameVariable("SecondsPerGameMinute");

    private void Awake()
    {
      GameQueries.GET_SECONDS_PER_GAME_MINUTE.RegisterProvider(parameter => SECONDS_PER_GAME_MINUTE.Value);
    }
  }
}
