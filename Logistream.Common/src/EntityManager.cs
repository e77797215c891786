/*
 * A process-wide registry of live Entity objects; each Entity adds itself on construction and is
 * removed on Dispose. FindEntity searches linearly by Guid and returns null when nothing matches.
 */
using System;
using Flekosoft.Common.Collection;
using Flekosoft.Common.Logging;
using Logistream.Common.Interfaces;

namespace Logistream.Common
{
    public class EntityManager : ListCollection<Entity>
    {
        public static EntityManager Instance { get; } = new EntityManager();

        public EntityManager() : base("Entity manager", false)
        {
            LogLevel = LogRecordLevel.Error;
        }

        public IEntity FindEntity(Guid guid)
        {
            foreach (var entity in AsReadOnly())
            {
                if (entity.Guid == guid)
                {
                    return entity;
                }
            }

            return null;
        }
    }
}
