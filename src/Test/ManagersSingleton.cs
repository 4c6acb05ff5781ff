/*
 * Lazily created holder for the running GameManager, which GameManager.StartManager assigns so
 * other code can reach it.
 */
using UnityEngine;

namespace Test
{
    public class ManagersSingleton
    {
        private static ManagersSingleton instance;

        public GameManager gameManager;
        private ManagersSingleton() { }

        public static ManagersSingleton Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ManagersSingleton();
                }
                return instance;
            }
        }
    }
}
