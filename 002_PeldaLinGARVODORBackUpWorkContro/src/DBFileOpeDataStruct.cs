namespace PeldaLin.GARVODOR.BackUpWorkControl
{
}
