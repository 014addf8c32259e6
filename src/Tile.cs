/*
 * An immutable cell value that pairs a tile type with the sides it opens on. Outside the struct,
 * Named builds tiles from a type and throws for unknown types.
 */
using System;

public struct Tile
{
    public Connection Connections { get; }
    public TileType Type { get; }

    private Tile(TileType type, Connection connections)
    {
        Connections = connections;
        Type = type;
    }
    public static Tile Named(TileType type)
    {
        Tile t;
        switch (type)
        {
            case TileType.None:
                t = new Tile(TileType.None, Connection.None);
                break;
            case TileType.Horizontal:
                t = new Tile(TileType.Horizontal, Connection.East | Connection.West);
                break;
            case TileType.Vertical:
                t = new Tile(TileType.Vertical, Connection.North | Connection.South);
                break;
            case TileType.L0:
                t = new Tile(TileType.L0, Connection.North | Connection.East);
                break;
            case TileType.L90:
                t = new Tile(TileType.L90, Connection.North | Connection.West);
                break;
            case TileType.L180:
                t = new Tile(TileType.L180, Connection.South | Connection.West);
                break;
            case TileType.L270:
                t = new Tile(TileType.L270, Connection.East | Connection.South);
                break;
            default:
                throw new ArgumentException("Invalid tile type");
        }

        return t;
    }

    /// <summary>
    /// A tile with no open sides counts as empty, whatever its type.
    /// </summary>
    public bool IsEmpty()
    {
        return Connections == Connection.None;
    }

    /// <summary>
    /// True only when every side in the argument is open. For L0 (North|East), North gives true,
    /// North|East gives true and South gives false.
    /// </summary>
    public bool HasConnection(Connection connection)
    {
        return ( connection & Connections ) == connection;
    }
}
