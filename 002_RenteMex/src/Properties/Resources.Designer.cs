namespace RenteMex.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    // Strongly typed access to Resources.resx.
    internal class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("RenteMex.Properties.Resources", typeof(Resources).Assembly);
                return _resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static object Get(string name)
        {
            return ResourceManager.GetObject(name, Culture);
        }

        internal static Icon Connecting { get { return (Icon)Get("Connecting"); } }
        internal static Icon Offline { get { return (Icon)Get("Offline"); } }
        internal static Icon Online { get { return (Icon)Get("Online"); } }
        internal static Bitmap logo { get { return (Bitmap)Get("logo"); } }
        internal static string MainForm_ChangeState_ { get { return (string)Get("MainForm_ChangeState_"); } }
        internal static string MainForm_ChangeState_АКТИВИРОВАТЬ { get { return (string)Get("MainForm_ChangeState_АКТИВИРОВАТЬ"); } }
        internal static string MainForm_ChangeState_ОТКЛЮЧИТЬ { get { return (string)Get("MainForm_ChangeState_ОТКЛЮЧИТЬ"); } }
        internal static string MainForm_ChangeState_ПОДКЛЮЧИТЬ { get { return (string)Get("MainForm_ChangeState_ПОДКЛЮЧИТЬ"); } }
        internal static string MainForm_ChangeState_Программа_не_активирована { get { return (string)Get("MainForm_ChangeState_Программа_не_активирована"); } }
        internal static string MainForm_DownloadZip_Архив_распакован__Удаляем_его_ { get { return (string)Get("MainForm_DownloadZip_Архив_распакован__Удаляем_его_"); } }
        internal static string MainForm_DownloadZip_Архив_скачался__Удаляем_директорию_ { get { return (string)Get("MainForm_DownloadZip_Архив_скачался__Удаляем_директорию_"); } }
        internal static string MainForm_DownloadZip_Директория_удалена__Создаем_новую_директорию_ { get { return (string)Get("MainForm_DownloadZip_Директория_удалена__Создаем_новую_директорию_"); } }
        internal static string MainForm_DownloadZip_Ждём_завершение_процесса__3_секунды { get { return (string)Get("MainForm_DownloadZip_Ждём_завершение_процесса__3_секунды"); } }
        internal static string MainForm_DownloadZip_Завершение_обновления_файлов_ { get { return (string)Get("MainForm_DownloadZip_Завершение_обновления_файлов_"); } }
        internal static string MainForm_DownloadZip_Ошибка_скачивания_архива_с_файлами_конфигурации_ { get { return (string)Get("MainForm_DownloadZip_Ошибка_скачивания_архива_с_файлами_конфигурации_"); } }
        internal static string MainForm_DownloadZip_Распаковываем_архив_ { get { return (string)Get("MainForm_DownloadZip_Распаковываем_архив_"); } }
        internal static string MainForm_DownloadZip_Скачиваем_архив_с_файлами_конфигурации_ { get { return (string)Get("MainForm_DownloadZip_Скачиваем_архив_с_файлами_конфигурации_"); } }
        internal static string MainForm_ErrorMessage_Выбран_несуществующий_метод { get { return (string)Get("MainForm_ErrorMessage_Выбран_несуществующий_метод"); } }
        internal static string MainForm_ErrorMessage_Код_лицензии_не_найден_возможно_лицензия_закончилась_ { get { return (string)Get("MainForm_ErrorMessage_Код_лицензии_не_найден_возможно_лицензия_закончилась_"); } }
        internal static string MainForm_ErrorMessage_Не_выбран_метод { get { return (string)Get("MainForm_ErrorMessage_Не_выбран_метод"); } }
        internal static string MainForm_ErrorMessage_Не_переданы_обязательные_параметры { get { return (string)Get("MainForm_ErrorMessage_Не_переданы_обязательные_параметры"); } }
        internal static string MainForm_ErrorMessage_Не_указан__или_указан_неверно__код_авторизации { get { return (string)Get("MainForm_ErrorMessage_Не_указан__или_указан_неверно__код_авторизации"); } }
        internal static string MainForm_ErrorMessage_Один_или_несколько_параметров_запроса_не_закодированы__или_закодирован_неверным_ключем_ { get { return (string)Get("MainForm_ErrorMessage_Один_или_несколько_параметров_запроса_не_закодированы__или_закодирован_неверным_ключем_"); } }
        internal static string MainForm_ErrorMessage_Пользователь_с_таким_email_уже_получал_бесплатную_лицензию { get { return (string)Get("MainForm_ErrorMessage_Пользователь_с_таким_email_уже_получал_бесплатную_лицензию"); } }
        internal static string MainForm_HasTime_Программа_не_активирована_ { get { return (string)Get("MainForm_HasTime_Программа_не_активирована_"); } }
        internal static string MainForm_IsLicenseActive_Код_лицензии_не_найден__возможно_лицензия_закончилась_ { get { return (string)Get("MainForm_IsLicenseActive_Код_лицензии_не_найден__возможно_лицензия_закончилась_"); } }
        internal static string MainForm_IsLicenseActive_Нет_подключения_к_интернету_или_firewall_блокирует_подключение { get { return (string)Get("MainForm_IsLicenseActive_Нет_подключения_к_интернету_или_firewall_блокирует_подключение"); } }
        internal static string MainForm_MainForm_Ошибка_при_открытии_файлов_настроек_ { get { return (string)Get("MainForm_MainForm_Ошибка_при_открытии_файлов_настроек_"); } }
        internal static string MainForm_ReadSettings_Введите_корректный_IP_адрес { get { return (string)Get("MainForm_ReadSettings_Введите_корректный_IP_адрес"); } }
        internal static string MainForm_ReadSettings_Для_применение_настроек_включения_отключения_IPv6_необходимо_перезагрузить_компьютер { get { return (string)Get("MainForm_ReadSettings_Для_применение_настроек_включения_отключения_IPv6_необходимо_перезагрузить_компьютер"); } }
        internal static string MainForm_RunVpn_OpenVPN__ { get { return (string)Get("MainForm_RunVpn_OpenVPN__"); } }
        internal static string MainForm_RunVpn_failed__will_try_again_in_5_seconds { get { return (string)Get("MainForm_RunVpn_failed__will_try_again_in_5_seconds"); } }
        internal static string MainForm_RunVpn_received__process_restarting { get { return (string)Get("MainForm_RunVpn_received__process_restarting"); } }
        internal static string MainForm_RunVpn_Если_до_этого_было_подключение___ждём_его_завершения_ { get { return (string)Get("MainForm_RunVpn_Если_до_этого_было_подключение___ждём_его_завершения_"); } }
        internal static string MainForm_RunVpn_Завершение_работы_OpenVPN { get { return (string)Get("MainForm_RunVpn_Завершение_работы_OpenVPN"); } }
        internal static string MainForm_RunVpn_Запускаем_процесс_OpenVPN { get { return (string)Get("MainForm_RunVpn_Запускаем_процесс_OpenVPN"); } }
        internal static string MainForm_RunVpn_Ищем_и_закрываем_старый_OpenVPN { get { return (string)Get("MainForm_RunVpn_Ищем_и_закрываем_старый_OpenVPN"); } }
        internal static string MainForm_RunVpn_Невозможно_подключиться_к_выбранному_серверу { get { return (string)Get("MainForm_RunVpn_Невозможно_подключиться_к_выбранному_серверу"); } }
        internal static string MainForm_RunVpn_Ошибка_авторизации { get { return (string)Get("MainForm_RunVpn_Ошибка_авторизации"); } }
        internal static string MainForm_RunVpn_Ошибка_подключения_ { get { return (string)Get("MainForm_RunVpn_Ошибка_подключения_"); } }
        internal static string MainForm_RunVpn_Процесс_был_завершен__перезапускаем { get { return (string)Get("MainForm_RunVpn_Процесс_был_завершен__перезапускаем"); } }
        internal static string MainForm_RunVpn_Создаем_процесс_для_запуска_OpenVPN { get { return (string)Get("MainForm_RunVpn_Создаем_процесс_для_запуска_OpenVPN"); } }
        internal static string MainForm_SetNIcon_RenteMex { get { return (string)Get("MainForm_SetNIcon_RenteMex"); } }
        internal static string MainForm_SetWait_ЖДИТЕ___ { get { return (string)Get("MainForm_SetWait_ЖДИТЕ___"); } }
        internal static string MainForm_buttonActivationCode_Click_Введите_код_активации { get { return (string)Get("MainForm_buttonActivationCode_Click_Введите_код_активации"); } }
        internal static string MainForm_buttonConnect_Click_Выберите_страну_для_подключения { get { return (string)Get("MainForm_buttonConnect_Click_Выберите_страну_для_подключения"); } }
        internal static string MainForm_timerActivate_Tick_Ошибка_во_время_активации_ { get { return (string)Get("MainForm_timerActivate_Tick_Ошибка_во_время_активации_"); } }
        internal static string MainForm_timerRun_Tick_Завершен_запуск_OpenVPN__Меняем_статус_и_показываем_подсказку_ { get { return (string)Get("MainForm_timerRun_Tick_Завершен_запуск_OpenVPN__Меняем_статус_и_показываем_подсказку_"); } }
        internal static string MainForm_timerRun_Tick_Ошибка { get { return (string)Get("MainForm_timerRun_Tick_Ошибка"); } }
        internal static string MainForm_timerRun_Tick_Ошибка_ { get { return (string)Get("MainForm_timerRun_Tick_Ошибка_"); } }
        internal static string MainForm_timerRun_Tick_Получили_ошибку_во_время_работы_OpenVPN { get { return (string)Get("MainForm_timerRun_Tick_Получили_ошибку_во_время_работы_OpenVPN"); } }
        internal static string MainForm_timerRun_Tick_Пропало_подключение__Подключаемся_заново_ { get { return (string)Get("MainForm_timerRun_Tick_Пропало_подключение__Подключаемся_заново_"); } }
        internal static string Program_Main_Программа_уже_запущена_ { get { return (string)Get("Program_Main_Программа_уже_запущена_"); } }
    }
}
