namespace Plugin.Extension;

/// <summary>
/// Константы
/// </summary>
public static class Consts
{
    /// <summary>
    /// Id модуля для проверки лицензии
    /// </summary>
    public const int PluginLicenseModuleId = 21016318;

    /// <summary>
    /// PIN пользователя iiko
    /// </summary>
    public const string IikoUserPin = "<iiko-user-pin>";

    /// <summary>
    /// Dsn плагина для отправки сообщений в sentry
    /// </summary>
    public const string SentryDsn = "https://<sentry-key>@sentry.braleria.example/49";

    /// <summary>
    /// Url питомника Elk
    /// </summary>
    public const string ElkUrl = "https://crm4rest.elk.braleria.example";

    /// <summary>
    /// Версия плагина
    /// </summary>
    public const string ReleaseVersion = "0.5.48";
    
    /// <summary>
    /// Тип релиза(тестовый, бета, стабильный) 
    /// </summary>
    public const string ReleaseType = "dev";
    
    /// <summary>
    /// Идентификатор проекта
    /// </summary>
    public const string ProjectName = "iiko-ixtano";
    
    /// <summary>
    /// Источник данных (плагин) 
    /// </summary>
    public const string SourceName = "plugin";

    /// <summary>
    /// Название плагина
    /// </summary>
    public const string PluginName = "IxtanoPlugin";
}
