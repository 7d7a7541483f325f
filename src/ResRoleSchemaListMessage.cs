/*
 * Response message that carries a list of RoleSchemaInfo beans, written as a short count followed
 * by each bean in list order and read back in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResRoleSchemaListMessage : Message {
    private List<RoleSchemaInfo> _roleSchemas = new List<RoleSchemaInfo>();

    public ResRoleSchemaListMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short) this._roleSchemas.Count);
        for (int i = 0; i < this._roleSchemas.Count; i++)
        {
            SerializeUtils.WriteBean(stream, this._roleSchemas[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // A fresh list replaces the held one before reading. A reused instance therefore holds
        // only the beans just read, and a list passed earlier to SetRoleSchemas is left unchanged.
        this._roleSchemas = new List<RoleSchemaInfo>();
        int num = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < num; i++)
        {
            this._roleSchemas.Add(SerializeUtils.ReadBean<RoleSchemaInfo>(stream));
        }
    }

    public List<RoleSchemaInfo> GetRoleSchemas()
    {
        return this._roleSchemas;
    }

    public void SetRoleSchemas(List<RoleSchemaInfo> roleSchemas)
    {
        this._roleSchemas = roleSchemas;
    }

    public override int GetId()
    {
        return 831202;
    }
}
