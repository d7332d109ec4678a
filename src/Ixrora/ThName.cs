namespace Ixrora
{
    /// <summary>
    /// Numbering starts at 1, so default(ThName) is 0 and matches no named thread.
    /// </summary>
    public enum ThName
    {
        THREAD_MAINAPP       = 1, //глобальный поток
        THREAD_MANAG_BOARD   = 2, //обработка событий от платы
        THREAD_TEST_INJ      = 3, //тестирование форсунок
        THREAD_UI_TEST_FREE  = 4  //обработка событий формы тестирования форсунок
    }
}
