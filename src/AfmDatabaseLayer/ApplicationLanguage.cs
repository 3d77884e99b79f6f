/*
 * Selectable application languages; English is 0 and the rest count up to None.
 */
namespace AfmDatabaseLayer
{
    public enum ApplicationLanguage
    {
        English = 0,
        Deutsch,
        Francais,
        Espanol,
        Portugues,
        Italiano,
        None
    }
}
