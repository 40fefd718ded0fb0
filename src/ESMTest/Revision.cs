/*
 * Holds revision and revmod as shared, writable static integers.
 */
namespace ESMTest
{
    class Revision
    {
        public static int revision = 40;
        public static int revmod = 1;

    }
}
