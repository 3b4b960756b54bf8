/*
 * Finds document-info rows that have filestream data and a missing or empty signature, then for
 * each row reads the stored bytes, computes a signature over them and writes it back with one
 * update per row.
 */
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using VELVORA.GEObüro.Data;
using VELVORA.GEObüro.DAL;
using VELVORA.GEObüro.IO;

namespace VELVORA.DBAdmin
{
    public class DatabaseDocumentSigner
    {
        public void SignDocuments(IDbConnector connector)
        {
            // The join with the view limits the IDs to documents whose filestream data exists.
            var ids = DatabaseHelper.GetIdArray(connector,
                "GBDokumentInfo join DokumentInfoIdsWhereFsDatenExistView d ON GBDokumentInfo.ID=d.#DokumentInfo",
                "(Signatur = '" + BuchungSigner.MissingSignatureValue + "' OR Signatur = '')");
            for (var i = 0; i < ids.Length; i++)
            {
                var file = DatabaseHelper.GetFileData(connector, ids[i]);
                var query = GEObüro.Data.Queries.GBDokumentInfo.UpdateSignature(ids[i]);

                var signature = Crypt.CreateSignature(file);
                connector.ExecuteNonQuery(query, signature);
            }
        }
    }
}
