/*
 * Stand-in for the Windows print spooler call SetDefaultPrinter (winspool.drv), a device
 * setting that FPKJ and frmPrinterSetting use to print on the chosen printer and to set the
 * old default back afterwards. There is no Windows spooler here: the call succeeds and the
 * print job itself goes to the POS printer stand-in (stubs/CTAIS_AUXLib).
 */
int SetDefaultPrinter(const char *name)
{
    return name != 0;
}
