// Stand-in for the game's hosted Parse backend: the real parse-server package run locally,
// on 127.0.0.1 only, storing its data in the private PostgreSQL cluster that backend.sh starts.
// Start and stop it with backend.sh; settings come from environment variables with loopback defaults.
process.env.PARSE_SERVER_LOGS_FOLDER = 'null'; // must be set before the require, else it writes ./logs
const { ParseServer } = require('parse-server');

const env = process.env;
const port = Number(env.PARSE_PORT || 1337);
const mountPath = env.PARSE_MOUNT || '/parse';
const pgPort = env.PARSE_PG_PORT || 54329;

ParseServer.startApp({
  appId: env.PARSE_APP_ID || 'athletics-app',
  restAPIKey: env.PARSE_REST_KEY || 'athletics-rest',
  masterKey: env.PARSE_MASTER_KEY || 'athletics-master',
  databaseURI: env.PARSE_DATABASE_URI || `postgres://parse:parse@127.0.0.1:${pgPort}/parse`,
  host: '127.0.0.1',
  port,
  mountPath,
  serverURL: `http://127.0.0.1:${port}${mountPath}`,
  allowClientClassCreation: true, // the game creates its classes by saving objects
  enforcePrivateUsers: false, // the game finds other users with GET users?where=...
  revokeSessionOnPasswordReset: false, // the game sends the password on every user update and keeps its session
  logsFolder: null,
});
