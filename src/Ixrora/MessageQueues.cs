using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Ixrora
{
    /// <summary>
    /// Pairs a message id with a payload object of any type.
    /// </summary>
    public struct ThMessage
    {
        private int id_message_value;
        private object message_value;

        public int id_message
        {
            get
            {
                return this.id_message_value;
            }
            set
            {
                this.id_message_value = value;
            }
        }
        public object message
        {
            get
            {
                return this.message_value;
            }
            set
            {
                this.message_value = value;
            }
        }
    }
}

/// <summary>
/// Four static queues, one per thread id 1..4, where id 1 uses queue 0 and so on. All instances
/// share them. Each queue has its own lock object, used by both Enqueue and Dequeue.
/// </summary>
class MessageQueues
{
    #region Определение синхронизированных очередей Queue (Статик)

    private static Queue thread_Queue_0;
    private static Queue thread_Queue_1;
    private static Queue thread_Queue_2;
    private static Queue thread_Queue_3;

    private static Queue thread_queue_0
    {
        get { return thread_Queue_0; }
        set { thread_Queue_0 = value; }
    }

    private static Queue thread_queue_1
    {
        get { return thread_Queue_1; }
        set { thread_Queue_1 = value; }
    }

    private static Queue thread_queue_2
    {
        get { return thread_Queue_2; }
        set { thread_Queue_2 = value; }
    }

    private static Queue thread_queue_3
    {
        get { return thread_Queue_3; }
        set { thread_Queue_3 = value; }
    }

    #endregion

    #region Определение объектов синхронизации Object (Статик)

    // Создание объекта синхронизации
    private static readonly object _synch = new object();

    // Создание объектов, синхронизированных с захватом монитора для определенного потока
    private static readonly object SynchBlock_0 = new object();
    private static readonly object SynchBlock_1 = new object();
    private static readonly object SynchBlock_2 = new object();
    private static readonly object SynchBlock_3 = new object();

    #endregion

    #region Структуры QueueEntry

    /// <summary>
    /// Links a thread number (Channel) to the id it was given (Signal). A Signal of 0 means no id
    /// is assigned.
    /// </summary>
    public struct QueueEntry
    {
        private int signal;
        private int id_th;

        public int Signal
        {
            get
            {
                return this.signal;
            }
            set
            {
                this.signal = value;
            }

        }

        public int Channel
        {
            get
            {
                return this.id_th;
            }
            set
            {
                this.id_th = value;
            }

        }

    }

    #endregion

    #region Определение списка List<> структур QueueEntry (Статик)

    //Определение списка структур QueueEntry
    private static List<QueueEntry> PairList;

    #endregion

    /// <summary>
    /// Replaces the whole list, and every entry starts with Signal 0. Reusing pair is fine because
    /// Add stores a copy of the struct. Duplicate ids make duplicate entries, but AssignSignal and
    /// ClearSignal change only the first match.
    /// </summary>
    public void InitializeEntries(List<int> threadIds)
    {
        //Определяем список структур QueueEntry
        PairList = new List<QueueEntry>();

        //Определяем структуру
        QueueEntry pair = new QueueEntry();

        // Заполняем структуру и добавляем в лист
        foreach (int Item in threadIds)
        {
            pair.Channel = Item;
            pair.Signal = 0;
            // Добавляем структуру в List<>
            PairList.Add(pair);
        }
    }


    //Метод проверки объекта синхронизации и если равно - синхронизирует, если совпадения не обнаружено,
    //то инициализирует доступ для потока и высылает без синхронизации
    public bool AssignSignal(int id_affirmed, int id_thread)
    {
        //Простой lock мьютекс.
        lock (_synch)
        {
            // Stores id_affirmed on the first entry for id_thread and gives that thread a new
            // empty queue, dropping anything still queued. This must run for a thread id before
            // Enqueue or Dequeue use it, because the queues start null. Any exception is
            // swallowed, for example when PairList is still null before InitializeEntries. The
            // result is always false.
            try
            {
                // Цикл, связывающий id потока с номером потока, для открытия доступа при совпадении уникальных id 
                for (int i = 0; i < MessageQueues.PairList.Count; i++)
                {
                    if (MessageQueues.PairList[i].Channel == id_thread)
                    {
                        // The List indexer returns a copy of the struct, so the entry is changed
                        // and then written back.
                        QueueEntry pair = MessageQueues.PairList[i];
                        pair.Signal = id_affirmed;
                        MessageQueues.PairList[i] = pair;
                        break;
                    }
                }

                // Ids outside 1..4 get no queue. The new queue is set under that queue's own lock,
                // so Enqueue and Dequeue never see it change in the middle of their work.
                switch (id_thread)
                {
                    case 1:
                        lock (MessageQueues.SynchBlock_0) MessageQueues.thread_Queue_0 = new Queue();
                        break;
                    case 2:
                        lock (MessageQueues.SynchBlock_1) MessageQueues.thread_Queue_1 = new Queue();
                        break;
                    case 3:
                        lock (MessageQueues.SynchBlock_2) MessageQueues.thread_Queue_2 = new Queue();
                        break;
                    case 4:
                        lock (MessageQueues.SynchBlock_3) MessageQueues.thread_Queue_3 = new Queue();
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        return false; //возвращаем всегда false
    }


    // Метод обнуления объектов синхронизации
    public void ClearSignal(int id_affirmed)
    {
        //Простой lock мьютекс.
        lock (_synch)
        {
            // Resets only the first entry whose Signal equals id_affirmed. Passing 0 matches an
            // entry that is already 0.
            try
            {
                // Цикл
                for (int i = 0; i < MessageQueues.PairList.Count; i++)
                {
                    // Если найдено совпадение идентификационного номера в листе то...
                    if (MessageQueues.PairList[i].Signal == id_affirmed)
                    {
                        // Обнуляем Signal
                        QueueEntry pair = MessageQueues.PairList[i];
                        pair.Signal = 0;
                        MessageQueues.PairList[i] = pair;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }


    //Метод постановки сообщения в очередь сообщений thread_queue_i
    public void Enqueue(object message, int id_thread)
    {
        //Отправление сообщения согласно его полю потока
        switch (id_thread)
        {
            // Ids outside 1..4 drop the message silently. Pulse has to be called while holding the
            // same lock, and it wakes one thread waiting in Dequeue.
            case 1:
                //Синхронизация с объектом lock (Виден из всего кода - Статик)
                lock (SynchBlock_0)
                {
                    if (MessageQueues.SynchBlock_0 != null)
                    {
                        //Поставить сообщение в очередь 0
                        MessageQueues.thread_queue_0.Enqueue(message);

                        //Сообщить мониторам  об изменении состояния lock 
                        Monitor.Pulse(MessageQueues.SynchBlock_0);
                    }
                }
                break;

            case 2:
                lock (SynchBlock_1)
                {
                    if (MessageQueues.SynchBlock_1 != null)
                    {
                        MessageQueues.thread_queue_1.Enqueue(message);
                        Monitor.Pulse(MessageQueues.SynchBlock_1);
                    }
                }
                break;

            case 3:
                lock (SynchBlock_2)
                {
                    if (MessageQueues.SynchBlock_2 != null)
                    {
                        MessageQueues.thread_queue_2.Enqueue(message);
                        Monitor.Pulse(MessageQueues.SynchBlock_2);
                    }
                }
                break;

            case 4:
                lock (SynchBlock_3)
                {
                    if (MessageQueues.SynchBlock_3 != null)
                    {
                        MessageQueues.thread_queue_3.Enqueue(message);
                        Monitor.Pulse(MessageQueues.SynchBlock_3);
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Blocks with no timeout until the matching queue has a message. Ids outside 1..4 return null
    /// at once, which looks the same as a queued null.
    /// </summary>
    public object Dequeue(int id_thread)
    {
        //Выполняется для потока id_thread
        // Блокируем монитор на доступ к объекту синхронизации
        switch (id_thread)
        {
            case 1:

                //Синхронизация с объектом SynchBlock_0 (Виден из всего кода - Статик)
                lock (MessageQueues.SynchBlock_0)
                {
                    //Если не находит сообщение в очереди thread_queue_0 продолжает ждать "SynchBlock_0"
                    while (MessageQueues.thread_queue_0.Count == 0)
                    {
                        // Wait releases the lock while blocked and takes it again before
                        // returning. The while loop checks Count again because a woken thread can
                        // find the queue empty.
                        Monitor.Wait(MessageQueues.SynchBlock_0);
                    }
                    //если нашел считывает и высылает
                    return MessageQueues.thread_queue_0.Dequeue();
                }

            case 2:

                lock (MessageQueues.SynchBlock_1)
                {
                    while (MessageQueues.thread_queue_1.Count == 0)
                    {
                        Monitor.Wait(MessageQueues.SynchBlock_1);
                    }
                    return MessageQueues.thread_queue_1.Dequeue();
                }

            case 3:
                lock (MessageQueues.SynchBlock_2)
                {
                    while (MessageQueues.thread_queue_2.Count == 0)
                    {
                        Monitor.Wait(MessageQueues.SynchBlock_2);
                    }
                    return MessageQueues.thread_queue_2.Dequeue();
                }

            case 4:
                lock (MessageQueues.SynchBlock_3)
                {
                    while (MessageQueues.thread_queue_3.Count == 0)
                    {
                        Monitor.Wait(MessageQueues.SynchBlock_3);
                    }
                    return MessageQueues.thread_queue_3.Dequeue();
                }
        }

        return null;
    }
}
