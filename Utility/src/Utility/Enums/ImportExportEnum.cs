/*
 * Direction of a transfer, Import 0 or Export 1 by implicit numbering.
 */
namespace Utility.Enums {
    public enum ImportExportEnum {
        Import,
        Export
    }
}
