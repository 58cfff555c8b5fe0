using System;
namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// Интерфейс фабрики обертки логгера
    /// </summary>
    public interface IWrappLoggerFactory
    {
        /// <summary>
        /// Создаем обертку-логгер 
        /// </summary>
        /// <param name="type">тип для которого создаем логгер</param>
        /// <returns>Обертка-логгер</returns>
        IWrappedLogger Create(Type type);

    }

    /// <summary>
    /// Lets the library log without depending on a concrete logger; callers can check
    /// IsDebugEnabled or IsErrorEnabled before building costly messages.
    /// </summary>
    public interface IWrappedLogger
    {
        /// <summary>
        /// Включен ли дебаг
        /// </summary>
        bool IsDebugEnabled { get; }

        /// <summary>
        /// Включен ли показ ошибок
        /// </summary>
        bool IsErrorEnabled { get; }
        /// <summary>
        /// Записываем сообщение об отладке в лог
        /// </summary>
        /// <param name="message">Сообщение</param>
        void Debug(String message);

        /// <summary>
        /// Записываем ошибку в лог
        /// </summary>
        /// <param name="exception">Ошибка</param>
        void Error(Exception exception);

        /// <summary>
        /// Записываем ошибку в лог
        /// </summary>
        /// <param name="exception">Ошибка</param>
        /// <param name="message">Сообщение</param>
        void Error(Exception exception, String message);
    }
}
