public static class AlertExtension
{
    public static int IndexOfByAlertID(this Alert[] alerts, int id) {
        for (int i = 0; i < alerts.Length; i++) {
            if (alerts[i].id == id) {
                return i;
            }
        }
        return -1;
    }
}
