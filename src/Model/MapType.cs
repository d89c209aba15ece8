/*
 * Lists the two map kinds; their integer values double as drop-down indexes.
 */
namespace ValteTro.Model
{
    public enum MapType
    {
        SimpleMap,
        Direction
    }
}
